using System.Collections.Generic;

/// <summary>
/// The modes the game is in (R.Mode): Story while a scene plays, UI while a screen has the input, Shi in the
/// Shi section. Several can be on at once.
/// </summary>
public class Mode
{
    public enum AllMode
    {
        Story,
        UI,
        Shi
    }

    private readonly HashSet<AllMode> _modes = new HashSet<AllMode>();

    public void EnterMode(AllMode mode) => _modes.Add(mode);

    public void ExitMode(AllMode mode) => _modes.Remove(mode);

    public bool IsInShiMode() => _modes.Contains(AllMode.Shi);
}
