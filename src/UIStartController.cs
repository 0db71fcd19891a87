/// <summary>
/// The start of play.
/// </summary>
public static class UIStartController
{
    /// <summary>
    /// Set when the player enters the stage from the opening, which starts it with a voice-over.
    /// </summary>
    public static bool IsEnterWithVoice;
}
