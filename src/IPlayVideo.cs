using UnityEngine;

/// <summary>A video player: shown on VideoRenderer, or nowhere.</summary>
public interface IPlayVideo
{
    Renderer VideoRenderer { get; }

    /// <summary>Plays moviePath/movieName; the coroutine ends with the video (at once for a loop).</summary>
    Coroutine Play(string moviePath, string movieName, bool isLooping = false);

    void Pause();

    void Resume();

    void Stop();

    /// <summary>Removes the player.</summary>
    void Destroy();
}
