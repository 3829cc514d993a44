/*
 * Timeline clip asset carrying two localization IDs for the cinematic overlay's subtitle. Its
 * behaviour sets the subtitle when the clip starts playing in play mode, and clears it with nulls
 * whenever it pauses or is destroyed. CreatePlayable links each behaviour to this asset and the
 * graph's resolver.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TimelineExtension
{
    [System.Serializable]
    public class TriggerSubtitleClip : PlayableAsset, ITimelineClipAsset
    {
        public bool _ExecuteInEditMode;

        public string _subtitleLocID1;
        public string _subtitleLocID2;

        // Factory method that generates a playable based on this asset
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TriggerSubtitleBehaviour>.Create(graph, 0);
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
