using UnityEngine;

/// <summary>
/// Steps a velocity by an acceleration over the game's frame time.
/// </summary>
public class Integrator : MonoBehaviour
{
    public Vector2 vel;
    public Vector2 accel;

    /// <summary>
    /// Steps vel by accel, then returns pos moved by vel, both over one frame.
    /// </summary>
    public Vector2 Integrate(Vector2 pos)
    {
        float dt = TimeMgr.instance.deltaTime;
        vel += accel * dt;
        return pos + vel * dt;
    }
}
