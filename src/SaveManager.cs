using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Loads the save data (PlayerPrefs "GameData") and changes it.
/// </summary>
public static class SaveManager
{
    public const string Key = "GameData";

    private static GameData _data;

    public static GameData Data => _data ?? (_data = PlayerPrefs.HasKey(Key)
        ? JsonConvert.DeserializeObject<GameData>(PlayerPrefs.GetString(Key))
        : new GameData());

    /// <summary>
    /// Applies the change and saves; the caller yields on the returned coroutine.
    /// </summary>
    public static Coroutine ModifySaveData(System.Action<GameData> modify)
    {
        return R.Coroutine.Start(Modify(modify));
    }

    private static IEnumerator Modify(System.Action<GameData> modify)
    {
        modify(Data);
        Data.Save(true);
        yield break;
    }
}
