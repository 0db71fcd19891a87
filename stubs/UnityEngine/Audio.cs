// Stand-in for Unity's audio: clips with a length, sources that play for that length in unscaled time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? samples / (float)frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] float time;
        [NonSerialized] readonly List<float> shots = new List<float>();

        public AudioClip clip { get; set; }
        /// <summary>
        /// Any value is kept here, even one outside 0 to 1; Unity clamps volume to the range 0 to
        /// 1.
        /// </summary>
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>True while the clip (or a one-shot) plays: its length in unscaled time, a looping clip until Stop.</summary>
        public bool isPlaying => isActiveAndEnabled && (playing || shots.Count > 0);

        public void Play()
        {
            playing = clip != null;
            time = 0f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
            {
                shots.Add(clip.length);
            }
        }

        public void Stop()
        {
            playing = false;
            shots.Clear();
        }

        internal override void Tick()
        {
            if (!enabled)
            {
                return;
            }
            float dt = Time.unscaledDeltaTime;
            for (int i = shots.Count - 1; i >= 0; i--)
            {
                if ((shots[i] -= dt) <= 0f)
                {
                    shots.RemoveAt(i);
                }
            }
            if (playing && clip != null && (time += dt) >= clip.length)
            {
                playing = loop && clip.length > 0f;
                time = playing ? time % clip.length : 0f;
            }
        }
    }
}
