// Stand-in for the AVPro Video plug-in (RenderHeads.Media.AVProVideo): no video is decoded. An opened video plays
// until it is paused, stopped or closed; one that does not loop finishes on the frame after it starts playing.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        bool IsPlaying();
        bool IsFinished();
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            RelativeToStreamingAssetsFolder,
        }

        public bool m_AutoOpen = true;
        public string m_VideoPath;
        public bool m_Loop;
        public float m_Volume = 1f;

        class Playback : IMediaControl
        {
            public bool playing, finished;
            public int startFrame;

            public bool IsPlaying() => playing;
            public bool IsFinished() => finished;
        }

        Playback control;

        /// <summary>Null until a video has been opened.</summary>
        public IMediaControl Control => control;

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            m_VideoPath = path;
            control = new Playback();
            if (autoPlay) Play();
            return true;
        }

        public void Play()
        {
            if (control == null) return;
            control.playing = true;
            control.finished = false;
            control.startFrame = Time.frameCount;
        }

        public void Pause()
        {
            if (control != null) control.playing = false;
        }

        public void Stop() => Pause();

        public void CloseVideo() => Pause();

        void Update()
        {
            if (control != null && control.playing && !m_Loop && Time.frameCount > control.startFrame)
            {
                control.playing = false;
                control.finished = true;
            }
        }
    }

    /// <summary>Shows a MediaPlayer's frames on a renderer; here it only keeps what it was given.</summary>
    public class ApplyToMesh : MonoBehaviour
    {
        public MediaPlayer Player { get; set; }
        public Renderer MeshRenderer { get; set; }
        public Texture DefaultTexture { get; set; }
    }
}
