/*
 * Timeline clip asset whose behaviour fires one iOS haptic when the clip first plays in play mode,
 * provided game settings exist and have haptics on. _hapticType is cast straight to the feedback
 * type enum, so its value must match a member of that enum.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TimelineExtension
{
    [System.Serializable]
    public class TriggerHapticClip : PlayableAsset, ITimelineClipAsset
    {
        public int _hapticType;

        // Factory method that generates a playable based on this asset
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TriggerHapticBehaviour>.Create(graph, 0);
            var behaviour = playable.GetBehaviour();
            behaviour._clip = this;
            behaviour._onBehaviouerPlayCalled = false;
            behaviour._Resolver = graph.GetResolver();
            return playable;
        }

        public ClipCaps clipCaps
        {
            get { return (ClipCaps.None); }
        }
    }
}
