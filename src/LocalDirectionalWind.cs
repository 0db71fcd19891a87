using UnityEngine;

/// <summary>
/// A wind zone that blows one way: along its own right direction (rotate the zone to aim it).
/// </summary>
public class LocalDirectionalWind : LocalWind
{
    public override Vector2 GetDir(IBlowable blowable, Vector2 pos)
    {
        return transform.right;
    }
}
