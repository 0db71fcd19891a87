using UnityEngine;

/// <summary>
/// The game's trophies (R.Trophy). There is no platform trophy service here: each trophy is awarded once and
/// kept in PlayerPrefs ("Trophy/&lt;id&gt;" = 1), with a log line when it is.
/// </summary>
public class Trophy
{
    /// <summary>
    /// Named trophies; the scenes also award 10, 12, 13 and 14 by number.
    /// </summary>
    public enum TrophyEnum
    {
        开局一个箱 = 1,
        欺 = 2,
        完成关卡7 = 3,
        铜杯 = 4,
        银杯 = 5,
        幸存者 = 6
    }

    public void AwardTrophy(TrophyEnum trophy) => AwardTrophy((int)trophy);

    public void AwardTrophy(int id)
    {
        var key = "Trophy/" + id;
        if (PlayerPrefs.GetInt(key, 0) == 1) return;
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
        Debug.Log("Trophy awarded: " + id);
    }
}
