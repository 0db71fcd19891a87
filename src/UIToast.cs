using System.Collections;
using UnityEngine;

/// <summary>A line of text in the middle of the screen.</summary>
public class UIToast : UIPart
{
    public bool IsShown { get; private set; }
    public string Text { get; private set; }
    /// <summary>The font size.</summary>
    public int Size { get; private set; }
    /// <summary>Whether a dark band is drawn behind the text.</summary>
    public bool WithBackground { get; private set; }

    /// <summary>Shows the text for the seconds, then hides it.</summary>
    public Coroutine Show(string text, int size, float seconds, bool withBackground)
    {
        Appear(text, size, withBackground);
        return StartCoroutine(ShowFor(seconds));
    }

    private IEnumerator ShowFor(float seconds)
    {
        yield return Wait(seconds);
        Disappear();
    }

    /// <summary>Shows the text until Disappear.</summary>
    public void Appear(string text, int size, bool withBackground)
    {
        Text = text;
        Size = size;
        WithBackground = withBackground;
        IsShown = true;
    }

    public void Disappear()
    {
        IsShown = false;
    }
}
