using System.Collections;
using UnityEngine;

/// <summary>
/// The story terminal: a window that types text a character at a time, with a progress bar and a
/// picture. Opening it starts on an empty screen.
/// </summary>
public class UITerminal : UIPart
{
    public const string ShellPrompt = "$ ";
    public const float DefaultInterval = 0.05f;

    /// <summary>Everything printed since it opened or was cleared, prompts included.</summary>
    public string Text { get; private set; } = string.Empty;
    public Color TextColor { get; private set; } = Color.white;
    public bool IsOpen { get; private set; }
    public bool IsProgressBarShown { get; private set; }
    public float ProgressBarValue { get; private set; }
    public Texture Texture { get; private set; }
    /// <summary>The picture's size as a share of the screen; 1 is full screen.</summary>
    public float TextureSize { get; private set; }

    private Coroutine _bar;

    public Coroutine OpenWithAnim()
    {
        return OpenWithAnim(Color.white);
    }

    public Coroutine OpenWithAnim(Color color)
    {
        Open(color);
        return Wait(AnimTime);
    }

    public Coroutine OpenWithoutAnim()
    {
        Open(Color.white);
        return Wait(0f);
    }

    private void Open(Color color)
    {
        TextColor = color;
        Text = string.Empty;
        IsOpen = true;
    }

    public Coroutine CloseWithAnim()
    {
        IsOpen = false;
        return Wait(AnimTime);
    }

    public Coroutine CloseWithoutAnim()
    {
        IsOpen = false;
        return Wait(0f);
    }

    /// <summary>Types the text, one character per interval.</summary>
    public Coroutine Print(string text, float interval = DefaultInterval)
    {
        return StartCoroutine(Type(text, interval));
    }

    public Coroutine Println(string text, float interval = DefaultInterval)
    {
        return Print(text + "\n", interval);
    }

    public Coroutine PrintlnInstantly(string text)
    {
        Text += text + "\n";
        return Wait(0f);
    }

    public Coroutine PrintShellPrompt()
    {
        Text += ShellPrompt;
        return Wait(0f);
    }

    public Coroutine Clear()
    {
        Text = string.Empty;
        return Wait(0f);
    }

    private IEnumerator Type(string text, float interval)
    {
        int shown = 0;
        for (float t = 0f; shown < text.Length; t += Time.unscaledDeltaTime)
        {
            int count = interval > 0f ? Mathf.Min(text.Length, (int)(t / interval) + 1) : text.Length;
            Text += text.Substring(shown, count - shown);
            shown = count;
            yield return null;
        }
    }

    public Coroutine ShowProgressBar(float value)
    {
        StopBar();
        IsProgressBarShown = true;
        ProgressBarValue = value;
        return Wait(0f);
    }

    /// <summary>Shows the bar and moves it from its value to the new one over the seconds.</summary>
    public Coroutine SetProgressBarValueWithAnim(float value, float seconds)
    {
        StopBar();
        IsProgressBarShown = true;
        _bar = Tween(ProgressBarValue, value, seconds, v => ProgressBarValue = v);
        return _bar;
    }

    public Coroutine HideProgressBar()
    {
        StopBar();
        IsProgressBarShown = false;
        return Wait(0f);
    }

    private void StopBar()
    {
        if (_bar != null) StopCoroutine(_bar);
        _bar = null;
    }

    /// <summary>Shows the picture, growing it to the size over the seconds.</summary>
    public Coroutine ShowTexture(Texture texture, float size, float seconds)
    {
        Texture = texture;
        return Tween(0f, size, seconds, v => TextureSize = v);
    }

    public Coroutine SetTextureFullScreen()
    {
        return SetTextureSize(1f);
    }

    public Coroutine SetTextureSize(float size)
    {
        TextureSize = size;
        return Wait(0f);
    }

    public Coroutine HideTexture()
    {
        Texture = null;
        TextureSize = 0f;
        return Wait(0f);
    }
}
