using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// The object's T, added when it has none.
    /// </summary>
    public static T AssertComponent<T>(this GameObject gameObject) where T : Component
    {
        var component = gameObject.GetComponent<T>();
        return component != null ? component : gameObject.AddComponent<T>();
    }
}
