// Stand-in for Unity's animation parts: Animator keeps parameters and the current state (the host plays the controller's graph), clips, legacy Animation.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        [NonSerialized] internal readonly Dictionary<string, string> tags = new Dictionary<string, string>();
        public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string state, tag;
        internal float time, clipLength;

        public bool IsName(string name) => name == state || name == "Base Layer." + state;
        public bool IsTag(string t) => t == tag;
        public int fullPathHash => Animator.StringToHash("Base Layer." + state);

        /// <summary>Time in the state over its clip's length (0 when there is no clip of that name).</summary>
        public float normalizedTime => clipLength > 0f ? time / clipLength : 0f;
    }

    /// <summary>Keeps parameters (a trigger stays set until reset or consumed by the host) and the state Play set.</summary>
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        [NonSerialized] readonly Dictionary<string, object> values = new Dictionary<string, object>();
        [NonSerialized] string state = "";
        [NonSerialized] float time;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        T Get<T>(string n) => values.TryGetValue(n, out var v) && v is T t ? t : default;
        public void SetTrigger(string n) => values[n] = true;
        public void ResetTrigger(string n) => values[n] = false;
        public void SetBool(string n, bool value) => values[n] = value;
        public bool GetBool(string n) => Get<bool>(n);
        public void SetFloat(string n, float value) => values[n] = value;
        public float GetFloat(string n) => Get<float>(n);
        public void SetInteger(string n, int value) => values[n] = value;
        public bool IsInTransition(int layerIndex) => false;

        public void StopPlayback()
        {
        }

        float ClipLength(string s) =>
            Array.Find(runtimeAnimatorController?.animationClips ?? new AnimationClip[0], c => c != null && c.name == s)?.length ?? 0f;

        /// <summary>Enters the state; without a normalizedTime a state already playing goes on, as in Unity.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime) && stateName == state)
            {
                return;
            }
            state = stateName;
            time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * ClipLength(stateName);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (names.TryGetValue(stateNameHash, out var n))
            {
                Play(n.StartsWith("Base Layer.") ? n.Substring(11) : n, layer, normalizedTime);
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string tag = null;
            runtimeAnimatorController?.tags.TryGetValue(state, out tag);
            return new AnimatorStateInfo { state = state, tag = tag, time = time, clipLength = ClipLength(state) };
        }

        /// <summary>Unity's hash of a state or parameter name (CRC-32 of its UTF-8 bytes).</summary>
        public static int StringToHash(string name)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                {
                    c = (c >> 1) ^ (0xEDB88320u & (0u - (c & 1u)));
                }
            }
            int h = (int)~c;
            names[h] = name;
            return h;
        }

        internal override void Tick()
        {
            if (enabled)
            {
                time += Time.deltaTime * speed;
            }
        }
    }

    /// <summary>The legacy Animation component: plays its clip for the clip's length.</summary>
    public class Animation : Behaviour
    {
        [NonSerialized] float left;

        public AnimationClip clip { get; set; }
        public bool isPlaying => left > 0f && isActiveAndEnabled;

        public bool Play()
        {
            left = clip != null ? clip.length : 0f;
            return clip != null;
        }

        internal override void Tick() => left -= enabled ? Time.deltaTime : 0f;
    }
}
