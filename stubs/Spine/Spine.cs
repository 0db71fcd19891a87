// Stand-in for the Spine runtime (spine-unity): skeleton components as plain records. Nothing is drawn; an
// AnimationState keeps the animation last set on each track.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }

        public Animation(string name) => Name = name;
    }

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return tracks[trackIndex] = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop };
        }

        /// <summary>The entry on the track, or null when nothing was set there.</summary>
        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null;
    }

    public class Skeleton
    {
        /// <summary>Tint alpha of the whole skeleton.</summary>
        public float a = 1;
    }
}

public class SkeletonAnimation : MonoBehaviour
{
    public Spine.AnimationState state = new Spine.AnimationState();
}

public class SkeletonAnimator : MonoBehaviour
{
    public Spine.Skeleton skeleton = new Spine.Skeleton();
}
