/// <summary>The HUD counter of Flash Shift charges.</summary>
public class UIFlash : UIPart
{
    /// <summary>The charges shown as ready.</summary>
    public int Count { get; private set; }

    /// <summary>Shows all the count charges as ready.</summary>
    public void RecoverAll(int count)
    {
        Count = count;
    }
}
