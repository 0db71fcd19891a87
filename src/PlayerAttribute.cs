/// <summary>
/// The player's Flash Shift (dash) values, kept for the run.
/// </summary>
public class PlayerAttribute
{
    public int flashLevel = 1;
    public int flashTimes = 1;
    public int currentFlashTimes = 1;
    public float FlashCd;
}
