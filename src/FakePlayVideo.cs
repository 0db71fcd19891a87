/*
 * Implements IPlayVideo without effect: Play returns null, VideoRenderer is never set, and the
 * other calls do nothing.
 */
using UnityEngine;

public sealed class FakePlayVideo : IPlayVideo
{
    public Renderer VideoRenderer { get; private set; }

    public Coroutine Play(string moviePath, string movieName, bool isLooping = false)
    {
        return null;
    }

    public void Pause()
    {

    }

    public void Resume()
    {

    }

    public void Stop()
    {

    }

    public void Destroy()
    {

    }
}
