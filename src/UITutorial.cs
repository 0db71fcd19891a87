using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial hints: numbered hints and one text hint, each shown and hidden with a short fade, and
/// the tutorial's own video.
/// </summary>
public class UITutorial : UIPart
{
    /// <summary>The numbered hints on screen.</summary>
    public readonly HashSet<int> ShownHints = new HashSet<int>();
    /// <summary>The text hint on screen, null when none.</summary>
    public string Text { get; private set; }
    public Renderer VideoRenderer { get; private set; }

    private global::PlayVideo _video;

    private void Awake()
    {
        var go = new GameObject("Video");
        go.transform.parent = transform;
        VideoRenderer = go.AddComponent<MeshRenderer>();
    }

    public Coroutine Show(int index)
    {
        ShownHints.Add(index);
        return Wait(AnimTime);
    }

    public Coroutine Show(string text)
    {
        Text = text;
        return Wait(AnimTime);
    }

    public Coroutine Hide(int index)
    {
        ShownHints.Remove(index);
        return Wait(AnimTime);
    }

    public Coroutine Hide()
    {
        Text = null;
        return Wait(AnimTime);
    }

    /// <summary>Plays the video on the tutorial's renderer; the coroutine ends with the video.</summary>
    public Coroutine PlayVideo(string path, string file)
    {
        DisposeVideo();
        _video = global::PlayVideo.CreateVideo(VideoRenderer);
        return _video.Play(path, file);
    }

    public void DisposeVideo()
    {
        if (_video != null) _video.Dispose();
        _video = null;
    }
}
