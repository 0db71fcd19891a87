/// <summary>
/// The on-screen controls of touch play: the L2 and R2 buttons with their labels, and the layout
/// for Shi mode.
/// </summary>
public class MobileInputPlayer : SingletonMono<MobileInputPlayer>
{
    public bool IsL2R2Shown { get; private set; }
    public string L2Label { get; private set; }
    public string R2Label { get; private set; }
    public bool IsShiLayout { get; private set; }

    public void ShowL2R2(string left, string right)
    {
        L2Label = left;
        R2Label = right;
        IsL2R2Shown = true;
    }

    /// <summary>Hides both buttons; clearLabels also empties their labels.</summary>
    public void HideL2R2(bool clearLabels)
    {
        IsL2R2Shown = false;
        if (clearLabels)
        {
            L2Label = null;
            R2Label = null;
        }
    }

    public void EnterSHI()
    {
        IsShiLayout = true;
    }

    public void ExitSHI()
    {
        IsShiLayout = false;
    }
}
