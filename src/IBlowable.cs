/// <summary>
/// Something a wind can carry, told when it enters and leaves one.
/// </summary>
public interface IBlowable
{
    void _OnWindEnter(IBlowee wind);
    void _OnWindExit(IBlowee wind);
}
