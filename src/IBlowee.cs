using UnityEngine;

/// <summary>
/// A wind: the direction and power it blows with at a position.
/// </summary>
public interface IBlowee
{
    Vector2 GetDir(IBlowable blowable, Vector2 pos);
    float GetPower(IBlowable blowable, Vector2 pos);
    GameObject GetGO();
}
