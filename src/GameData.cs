using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The current save's data (R.GameData), kept in PlayerPrefs as JSON.
/// </summary>
public class GameData
{
    /// <summary>
    /// 0 easy, 1 standard.
    /// </summary>
    public int Difficulty = 1;

    public Dictionary<string, int> ThisSaveValidStorage = new Dictionary<string, int>();

    /// <summary>
    /// Writes the save; immediately also flushes PlayerPrefs to disk now instead of when the game quits.
    /// </summary>
    public void Save(bool immediately)
    {
        PlayerPrefs.SetString(SaveManager.Key, JsonConvert.SerializeObject(this));
        if (immediately) PlayerPrefs.Save();
    }
}
