// Stand-in for Spine's AnimationState (Spine): records which animation each track is playing.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        /// <summary>
        /// loop is ignored: only the animation name is recorded, and nothing is animated.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return tracks[trackIndex] = new TrackEntry { Animation = new Animation { Name = animationName } };
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
    }

    public class Animation
    {
        public string Name { get; internal set; }
    }
}
