namespace Core
{
    /// <summary>
    /// Names of the game's events.
    /// </summary>
    public static class GameEvent
    {
        public const string Battle = "Battle";
    }
}
