using UnityEngine;

/// <summary>
/// Receives the trigger and collision messages of PlayerCollisionCheckers.
/// </summary>
public interface IPhysicsEventHandler
{
    void _OnTriggerEnter(Collider2D other);
    void _OnTriggerStay(Collider2D other);
    void _OnTriggerExit(Collider2D other);
    bool _OnCollisionEnter(Collider2D coll, Vector2 normal);
    void _OnCollisionStay(Collider2D coll);
    void _OnCollisionExit(Collider2D coll);
}
