using UnityEngine;

/// <summary>
/// Flags and counts kept with the save, in PlayerPrefs ("SaveStorage/&lt;key&gt;").
/// </summary>
public static class SaveStorage
{
    public static bool Get(string key, bool defaultValue) => Get(key, defaultValue ? 1 : 0) != 0;

    public static void Set(string key, bool value) => Set(key, value ? 1 : 0);

    public static int Get(string key, int defaultValue) => PlayerPrefs.GetInt("SaveStorage/" + key, defaultValue);

    public static void Set(string key, int value) => PlayerPrefs.SetInt("SaveStorage/" + key, value);
}
