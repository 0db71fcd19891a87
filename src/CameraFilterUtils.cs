using UnityEngine;

/// <summary>Puts camera filters on a camera's object and takes them off.</summary>
public static class CameraFilterUtils
{
    /// <summary>Adds the filter to the main camera.</summary>
    public static T Create<T>() where T : Component
    {
        return Create<T>(Camera.main.gameObject);
    }

    public static T Create<T>(GameObject cameraObject) where T : Component
    {
        return cameraObject.AddComponent<T>();
    }

    /// <summary>Removes the filter from the main camera; nothing when the camera is gone (its scene unloading).</summary>
    public static void Remove<T>() where T : Component
    {
        if (Camera.main != null) Remove<T>(Camera.main.gameObject);
    }

    /// <summary>Removes the filter from the object; nothing when it has none.</summary>
    public static void Remove<T>(GameObject cameraObject) where T : Component
    {
        var filter = cameraObject.GetComponent<T>();
        if (filter != null) Object.Destroy(filter);
    }
}
