/*
 * Timeline clip asset that, in play mode, starts the blood transition from character select to
 * level intro when playback reaches it, with or without text as _showText says. CreatePlayable
 * hands each TriggerBloodTransitionBehaviour this asset and the graph's resolver.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TimelineExtension
{
    [System.Serializable]
    public class TriggerBloodTransitionClip : PlayableAsset, ITimelineClipAsset
    {
        public bool _showText;
        public bool _ExecuteInEditMode;

        // Factory method that generates a playable based on this asset
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TriggerBloodTransitionBehaviour>.Create(graph, 0);
            var behaviour = playable.GetBehaviour();
            behaviour._clip = this;
            behaviour._Resolver = graph.GetResolver();
            return playable;
        }


        public ClipCaps clipCaps
        {
            get { return (ClipCaps.None); }
        }
    }
}
