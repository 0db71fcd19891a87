using System.Collections;
using UnityEngine;

/// <summary>
/// The game's time: freezes (raised as events to the parts that stop themselves), pausing game time, and
/// waits in unscaled time.
/// </summary>
public class WorldTime : SingletonMono<WorldTime>
{
    public class FrozenArgs : System.EventArgs
    {
        /// <summary>
        /// All freezes everything, Player the player only, Target only the Target object.
        /// </summary>
        public enum FrozenType
        {
            All,
            Player,
            Target
        }

        public FrozenType Type;
        public GameObject Target;
    }

    public event System.EventHandler<FrozenArgs> FrozenEvent;
    public event System.EventHandler<FrozenArgs> ResumeEvent;

    private FrozenArgs _lastFrozen = new FrozenArgs();

    /// <summary>
    /// Raises FrozenEvent; when autoResume, ResumeEvent follows after that many fixed steps.
    /// </summary>
    public void TimeFrozenByFixedFrame(int frames, FrozenArgs.FrozenType type, bool autoResume)
    {
        _lastFrozen = new FrozenArgs { Type = type };
        FrozenEvent?.Invoke(this, _lastFrozen);
        if (autoResume) StartCoroutine(ResumeAfter(frames));
    }

    /// <summary>
    /// Raises ResumeEvent for the last freeze.
    /// </summary>
    public void FrozenResume()
    {
        ResumeEvent?.Invoke(this, _lastFrozen);
    }

    public static void Pause() => Time.timeScale = 0f;

    public static void Resume() => Time.timeScale = 1f;

    /// <summary>
    /// Something a coroutine yields on that waits that many seconds of unscaled time, even while paused.
    /// </summary>
    public static Coroutine WaitForSecondsIgnoreTimeScale(float seconds)
    {
        return Instance.StartCoroutine(WaitUnscaled(seconds));
    }

    private IEnumerator ResumeAfter(int frames)
    {
        for (int i = 0; i < frames; i++) yield return new WaitForFixedUpdate();
        FrozenResume();
    }

    private static IEnumerator WaitUnscaled(float seconds)
    {
        for (float t = 0f; t < seconds; t += Time.unscaledDeltaTime) yield return null;
    }
}
