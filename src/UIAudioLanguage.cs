using I2.Loc;

/// <summary>
/// The voice language, which follows the current localization language.
/// </summary>
public static class UIAudioLanguage
{
    public static bool IsChinese => UILanguage.IsChinese;

    public static bool IsJapanese => LocalizationManager.CurrentLanguage == "Japanese";
}
