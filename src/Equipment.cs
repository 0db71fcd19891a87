/// <summary>
/// The player's belongings (R.Equipment).
/// </summary>
public class Equipment
{
    public int CoinNum { get; set; }
}
