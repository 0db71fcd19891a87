using UnityEngine;

/// <summary>
/// The level select screen. Its start button calls OnStartButtonClick, which raises
/// StartButtonClickEvent.
/// </summary>
public class UILevelSelect : UIPart
{
    public event System.EventHandler StartButtonClickEvent;

    public bool IsOpen { get; private set; }
    /// <summary>Whether it has a back button, so the player can close it.</summary>
    public bool CanClose { get; private set; }
    /// <summary>Whether the level list shows; without it there is only the start button.</summary>
    public bool ShowLevels { get; private set; }

    public Coroutine OpenWithAnim()
    {
        return OpenWithAnim(true, true);
    }

    public Coroutine OpenWithAnim(bool canClose, bool showLevels)
    {
        CanClose = canClose;
        ShowLevels = showLevels;
        IsOpen = true;
        return Wait(AnimTime);
    }

    public Coroutine CloseWithAnim()
    {
        IsOpen = false;
        return Wait(AnimTime);
    }

    public void OnStartButtonClick()
    {
        if (StartButtonClickEvent != null) StartButtonClickEvent(this, System.EventArgs.Empty);
    }
}
