// Stand-in for Unity's Timeline package (UnityEngine.Timeline) as the clips use it: clip capabilities, and
// TimelineClip, one entry of the timeline that a PlayableDirector plays (its start, duration and clip asset).
namespace UnityEngine.Timeline
{
    public enum ClipCaps
    {
        None = 0
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    public class TimelineClip
    {
        public double start { get; set; }
        public double duration { get; set; }
        public double end { get { return start + duration; } }

        /// <summary>The clip's asset: a PlayableAsset, whose CreatePlayable makes the clip's playable.</summary>
        public Object asset { get; set; }
    }
}
