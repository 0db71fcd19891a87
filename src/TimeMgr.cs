using UnityEngine;

/// <summary>
/// The game's clock: everything in the level steps with its deltaTime.
/// </summary>
public class TimeMgr : CIS.SingletonMonoBehaviourClass<TimeMgr>
{
    public float deltaTime
    {
        get { return Time.deltaTime; }
    }
}
