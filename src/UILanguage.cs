using I2.Loc;

/// <summary>
/// The interface language, from the current localization language.
/// </summary>
public static class UILanguage
{
    public static bool IsChinese => IsSimplifiedChinese || IsTraditionalChinese;

    public static bool IsSimplifiedChinese => LocalizationManager.CurrentLanguage == "Chinese (Simplified)";

    public static bool IsTraditionalChinese => LocalizationManager.CurrentLanguage == "Chinese (Traditional)";
}
