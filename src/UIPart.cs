using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the UI's parts. Their timed steps run in unscaled time, so the UI still moves while the
/// game is paused.
/// </summary>
public abstract class UIPart : MonoBehaviour
{
    /// <summary>Length of the short open, close, show and hide animations.</summary>
    public const float AnimTime = 0.3f;

    /// <summary>A coroutine that ends after this many unscaled seconds.</summary>
    protected Coroutine Wait(float seconds)
    {
        return StartCoroutine(WaitRoutine(seconds));
    }

    public static IEnumerator WaitRoutine(float seconds)
    {
        for (float t = 0f; t < seconds; t += Time.unscaledDeltaTime)
        {
            yield return null;
        }
    }

    /// <summary>Moves a value from one end to the other over unscaled seconds, ending on the end value.</summary>
    protected Coroutine Tween(float from, float to, float seconds, System.Action<float> set)
    {
        return StartCoroutine(TweenRoutine(from, to, seconds, set));
    }

    private static IEnumerator TweenRoutine(float from, float to, float seconds, System.Action<float> set)
    {
        for (float t = 0f; t < seconds; t += Time.unscaledDeltaTime)
        {
            set(Mathf.Lerp(from, to, t / seconds));
            yield return null;
        }
        set(to);
    }
}
