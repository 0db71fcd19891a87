/*
 * Passes the 2D physics messages this object receives on to every handler registered through
 * RegisterHandler, in the order they were registered. Awake records the collider's shape, offset
 * and size in the public fields, and a box collider on the object takes precedence over a circle.
 * Handlers get only the other collider, plus the first contact's normal when a collision begins.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A collider under the player ("land" or "wall" in its name) that hands its trigger and collision
/// messages to the registered handlers. Its shape and size are read from its own collider.
/// </summary>
public class PlayerCollisionChecker : MonoBehaviour
{
    public enum Shape
    {
        box,
        circle
    }

    public Shape shape;
    public Vector2 offset;
    public Vector2 size;
    public float radius;

    private readonly List<IPhysicsEventHandler> handlers = new List<IPhysicsEventHandler>();

    /// <summary>
    /// The collider is read once, at startup, so later edits to the collider do not change these
    /// fields.
    /// </summary>
    void Awake()
    {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        if (box != null)
        {
            shape = Shape.box;
            offset = box.offset;
            size = box.size;
        }
        else
        {
            CircleCollider2D circle = GetComponent<CircleCollider2D>();
            shape = Shape.circle;
            offset = circle.offset;
            radius = circle.radius;
            // For a circle, size is its bounding square: radius 0.5 gives offset unchanged and
            // size (1, 1).
            size = Vector2.one * radius * 2f;
        }
    }

    /// <summary>
    /// Each call appends the handler. Registering the same handler twice makes it receive every
    /// message twice, and nothing here removes handlers.
    /// </summary>
    public void RegisterHandler(IPhysicsEventHandler handler)
    {
        handlers.Add(handler);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        foreach (IPhysicsEventHandler handler in handlers)
        {
            handler._OnTriggerEnter(other);
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        foreach (IPhysicsEventHandler handler in handlers)
        {
            handler._OnTriggerStay(other);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        foreach (IPhysicsEventHandler handler in handlers)
        {
            handler._OnTriggerExit(other);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        foreach (IPhysicsEventHandler handler in handlers)
        {
            // Only the first contact point's normal is forwarded. The stay and exit messages pass
            // just the collider.
            handler._OnCollisionEnter(collision.collider, collision.contacts[0].normal);
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        foreach (IPhysicsEventHandler handler in handlers)
        {
            handler._OnCollisionStay(collision.collider);
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        foreach (IPhysicsEventHandler handler in handlers)
        {
            handler._OnCollisionExit(collision.collider);
        }
    }
}
