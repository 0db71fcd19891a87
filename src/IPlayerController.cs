/*
 * The player as the level sees it: its transform, its velocity and a respawn point to set.
 */
using UnityEngine;

public interface IPlayerController
{
    Transform Transform { get; }
    Vector2 Velocity { get; }
    void SetRespawnPoint(Vector2 point);
}
