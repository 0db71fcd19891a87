using UnityEngine;

/// <summary>
/// A component the game keeps one of: Instance is the scene's T, or a new one on its own object that survives
/// scene loads. Instance is null once the application is quitting, so OnDestroy code can skip it.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static bool ApplicationIsQuitting { get; private set; }

    public static T Instance
    {
        get
        {
            if (ApplicationIsQuitting) return null;
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            if (_instance == null)
            {
                var go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }
    }

    protected virtual void OnApplicationQuit()
    {
        ApplicationIsQuitting = true;
    }
}
