using System.Collections.Generic;

/// <summary>
/// Flags and counts of the current run, kept in memory only.
/// </summary>
public static class RoundStorage
{
    private static readonly Dictionary<string, int> Values = new Dictionary<string, int>();

    public static bool Get(string key, bool defaultValue) => Get(key, defaultValue ? 1 : 0) != 0;

    public static void Set(string key, bool value) => Set(key, value ? 1 : 0);

    public static int Get(string key, int defaultValue) => Values.TryGetValue(key, out var value) ? value : defaultValue;

    public static void Set(string key, int value) => Values[key] = value;
}
