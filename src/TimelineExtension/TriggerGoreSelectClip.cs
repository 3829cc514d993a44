/*
 * Timeline clip asset whose behaviour, in play mode and when ratings select should show, opens the
 * rating popup once and pauses the director. Choosing gore resumes playback; otherwise a blood
 * transition runs, after which the director stops and the popup hides.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TimelineExtension
{
    [System.Serializable]
    public class TriggerGoreSelectClip : PlayableAsset, ITimelineClipAsset
    {
        public bool _ExecuteInEditMode;

        // Factory method that generates a playable based on this asset
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TriggerGoreSelectBehaviour>.Create(graph, 0);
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
