/*
 * Base class for behaviours: Reset logs a reminder and calls AssertComponent for Rigidbody2D and
 * Animator, and LogToEditor writes warnings tagged with the concrete type.
 */
using System.Linq;
using UnityEngine;

public class BaseBehaviour : MonoBehaviour
{
    public virtual void Reset()
    {
        LogToEditor(
            "BaseBehaviour implementation: When automatically adding Component, add them into the BaseBehaviour instead of checking it here. BaseBehaviour assigns the value to itself in Awake().");

        gameObject.AssertComponent<Rigidbody2D>();
        gameObject.AssertComponent<Animator>();
    }

    public void LogToEditor(string message)
    {
        // Fifteen leading newlines set the warning apart from earlier console lines.
        Debug.LogWarning(string.Concat(Enumerable.Repeat("\n", 15)) + GetType() + ": " + message);
    }
}
