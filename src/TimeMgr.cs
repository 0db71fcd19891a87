using UnityEngine;

/// <summary>
/// The game's clock: everything in the level steps with its deltaTime, which stands at 0 while the
/// level's GameLogicMgr is paused and is Unity's deltaTime otherwise (and in a level without one).
/// </summary>
public class TimeMgr : CIS.SingletonMonoBehaviourClass<TimeMgr>
{
    public float deltaTime
    {
        get { return GameLogicMgr.instance != null && GameLogicMgr.instance.IsPause() ? 0f : Time.deltaTime; }
    }
}
