using UnityEngine;

/// <summary>The black screen over everything: Alpha 0 is clear, 1 is fully black.</summary>
public class UIBlackScene : UIPart
{
    private float _alpha;
    private Coroutine _fade;

    /// <summary>Setting it stops a running fade.</summary>
    public float Alpha
    {
        get => _alpha;
        set
        {
            StopFade();
            _alpha = value;
        }
    }

    /// <summary>Fades to black over the seconds, from the current alpha or, when fromCurrent is false, from clear.</summary>
    public Coroutine FadeBlack(float seconds = 1f, bool fromCurrent = true)
    {
        return Fade(fromCurrent ? _alpha : 0f, 1f, seconds);
    }

    /// <summary>Fades to clear over the seconds, from the current alpha or, when fromCurrent is false, from black.</summary>
    public Coroutine FadeTransparent(float seconds = 1f, bool fromCurrent = true)
    {
        return Fade(fromCurrent ? _alpha : 1f, 0f, seconds);
    }

    private Coroutine Fade(float from, float to, float seconds)
    {
        StopFade();
        _fade = Tween(from, to, seconds, a => _alpha = a);
        return _fade;
    }

    private void StopFade()
    {
        if (_fade != null) StopCoroutine(_fade);
        _fade = null;
    }
}
