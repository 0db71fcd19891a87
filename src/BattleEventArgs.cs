namespace GameWorld
{
    /// <summary>
    /// The "Battle" event's arguments: a battle began or ended.
    /// </summary>
    public class BattleEventArgs : System.EventArgs
    {
        public enum BattleStatus
        {
            Begin,
            End
        }

        public BattleStatus Status { get; set; }
    }
}
