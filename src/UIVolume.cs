using UnityEngine;

/// <summary>The volume widget: a bar from 0 to 1.</summary>
public class UIVolume : UIPart
{
    public bool IsShown { get; private set; }
    public float Value { get; private set; }

    public Coroutine Show(float value)
    {
        Value = value;
        IsShown = true;
        return Wait(AnimTime);
    }

    /// <summary>Moves the bar to the value over the seconds.</summary>
    public Coroutine BarAnim(float value, float seconds)
    {
        return Tween(Value, value, seconds, v => Value = v);
    }

    public Coroutine Hide()
    {
        IsShown = false;
        return Wait(AnimTime);
    }
}
