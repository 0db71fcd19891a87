/// <summary>
/// Something in a section that the section resets and pauses.
/// </summary>
public interface ILevelItem
{
    void OnReset();
    void OnPause(bool isPause);
}
