using System.Collections;
using UnityEngine;

/// <summary>A notification box at the edge of the screen.</summary>
public class UINotification : UIPart
{
    public bool IsShown { get; private set; }
    public string Text { get; private set; }

    /// <summary>Shows the text for the seconds, then hides it.</summary>
    public Coroutine Show(string text, float seconds)
    {
        FadeIn(text);
        return StartCoroutine(ShowFor(seconds));
    }

    private IEnumerator ShowFor(float seconds)
    {
        yield return Wait(seconds);
        IsShown = false;
    }

    /// <summary>Shows the text until FadeOut.</summary>
    public Coroutine FadeIn(string text)
    {
        Text = text;
        IsShown = true;
        return Wait(AnimTime);
    }

    /// <summary>Hides it after a fade of the seconds.</summary>
    public Coroutine FadeOut(float seconds)
    {
        return StartCoroutine(ShowFor(seconds));
    }
}
