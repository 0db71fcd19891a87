/*
 * Plays a video file from the streaming assets folder onto a renderer's mesh through IPlayVideo.
 * CreateVideo must be called first: it adds this component, a media player and a mesh binder to
 * the renderer's object and wires them together, and later calls rely on those fields. Play runs a
 * coroutine that opens the file and, unless looping, yields until the video ends or is superseded.
 * Destroy removes all three added components.
 */
using System.Collections;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;

public class AVPlayVideo : MonoBehaviour, IPlayVideo
{
    private MediaPlayer _mediaPlayer;
    private ApplyToMesh _applyToMesh;
    // Counts plays and stops, so a one-shot play stops waiting once another play or a stop follows it.
    private int _playCount;

    public Renderer VideoRenderer { get; private set; }

    public static AVPlayVideo CreateVideo(Renderer videoRenderer)
    {
        var mat = new Material(Shader.Find("AVProVideo/Unlit/Opaque (texture+color+fog+stereo support)"));
        videoRenderer.sharedMaterial = mat;

        var go = videoRenderer.gameObject;

        var videoObj = go.AddComponent<AVPlayVideo>();
        videoObj.VideoRenderer = videoRenderer;

        videoObj._mediaPlayer = go.AddComponent<MediaPlayer>();
        // Auto-open is off, so nothing loads until Play supplies a path.
        videoObj._mediaPlayer.m_AutoOpen = false;

        videoObj._applyToMesh = go.AddComponent<ApplyToMesh>();
        videoObj._applyToMesh.Player = videoObj._mediaPlayer;
        videoObj._applyToMesh.MeshRenderer = videoRenderer;
        videoObj._applyToMesh.DefaultTexture = Texture2D.blackTexture;

        return videoObj;
    }

    public Coroutine Play(string moviePath, string movieName, bool isLooping = false)
    {
        return StartCoroutine(PlayCoroutine(moviePath, movieName, isLooping));
    }

    private IEnumerator PlayCoroutine(string moviePath, string movieName, bool isLooping = false)
    {
        var videoPath = string.Format("{0}/{1}", moviePath, movieName);

        // The same path already playing ends the coroutine at once; a different path is stopped
        // first.
        if (null != _mediaPlayer.Control && _mediaPlayer.Control.IsPlaying())
        {
            if (videoPath != _mediaPlayer.m_VideoPath)
            {
                _mediaPlayer.Stop();
            }
            else yield break;
        }

        var play = ++_playCount;
        _mediaPlayer.m_VideoPath = videoPath;
        _mediaPlayer.m_Loop = isLooping;
        // For example, an effects volume of 100 gives 0.25.
        _mediaPlayer.m_Volume = R.Audio.EffectsVolume / 400f;

        // A failed open ends the coroutine immediately, so a caller yielding on it resumes.
        if (!_mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, videoPath, true))
        {
            yield break;
        }

        if (!isLooping)
        {
            // A later Play or Stop changes _playCount, which ends this wait.
            while (play == _playCount && !_mediaPlayer.Control.IsFinished())
            {
                yield return null;
            }
        }
    }

    public void Pause()
    {
        _mediaPlayer.Pause();
    }

    public void Resume()
    {
        _mediaPlayer.Play();
    }

    public void Stop()
    {
        _playCount++;
        if (_mediaPlayer != null) _mediaPlayer.CloseVideo();
    }

    public void Destroy()
    {
        Destroy(_mediaPlayer);
        Destroy(_applyToMesh);

        Destroy(this);
    }

    private void OnEnable()
    {
    }
}
