using UnityEngine;

/// <summary>
/// A video on a renderer. Without a renderer to show it on (none, or destroyed), it plays nowhere
/// and ends at once.
/// </summary>
public class PlayVideo
{
    private IPlayVideo _video;

    private PlayVideo(IPlayVideo video)
    {
        _video = video;
    }

    public static PlayVideo CreateVideo(Renderer videoRenderer)
    {
        if (videoRenderer != null) return new PlayVideo(AVPlayVideo.CreateVideo(videoRenderer));
        return new PlayVideo(new FakePlayVideo());
    }

    /// <summary>Plays path/file; the coroutine ends with the video.</summary>
    public Coroutine Play(string path, string file, bool loop = false)
    {
        return _video.Play(path, file, loop);
    }

    /// <summary>Stops the video and removes its player; later calls do nothing.</summary>
    public void Dispose()
    {
        if (_video == null) return;
        _video.Stop();
        _video.Destroy();
        _video = null;
    }
}
