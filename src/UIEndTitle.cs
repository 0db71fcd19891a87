using System.Collections;
using UnityEngine;

/// <summary>The end title shown when a chapter ends.</summary>
public class UIEndTitle : UIPart
{
    public const float Duration = 5f;

    public bool IsShown { get; private set; }

    /// <summary>Shows the title for Duration seconds; it stays up afterwards when keep is true.</summary>
    public Coroutine Show(bool keep)
    {
        IsShown = true;
        return StartCoroutine(ShowFor(keep));
    }

    private IEnumerator ShowFor(bool keep)
    {
        yield return Wait(Duration);
        IsShown = keep;
    }
}
