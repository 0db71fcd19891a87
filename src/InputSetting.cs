/// <summary>
/// Stops and resumes the game's buttons (Core.Input.Game).
/// </summary>
public static class InputSetting
{
    private static bool _stopped;

    public static void Stop() => _stopped = true;

    public static void Resume() => _stopped = false;

    public static bool IsWorking() => !_stopped;
}
