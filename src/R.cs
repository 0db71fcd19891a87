using UnityEngine;

/// <summary>
/// The game's services, in one place for the scenes.
/// </summary>
public static class R
{
    private static GameObject _windy;

    public static AudioManager Audio => SingletonMono<AudioManager>.Instance;
    public static PlayerManager Player { get; } = new PlayerManager();
    public static CameraManager Camera { get; } = new CameraManager();
    public static UIController Ui => SingletonMono<UIController>.Instance;
    public static Mode Mode { get; } = new Mode();
    public static Trophy Trophy { get; } = new Trophy();
    public static GameData GameData => SaveManager.Data;
    public static Equipment Equipment { get; } = new Equipment();
    public static Coroutines Coroutine { get; } = new Coroutines();

    /// <summary>
    /// The companion's object, or null when the scene has none. Found once and kept, so it is still known
    /// while inactive.
    /// </summary>
    public static GameObject Windy => _windy ? _windy : (_windy = GameObject.Find("Windy"));
}
