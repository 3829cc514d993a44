/*
 * Timeline clip asset holding two localization IDs and a vertical offset for the cinematic
 * overlay's cutscene intro text. Its behaviour shows that text when the clip starts playing in
 * play mode, and clears it with nulls and a zero offset when it pauses or is destroyed.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TimelineExtension
{
    [System.Serializable]
    public class TriggerCutsceneIntroClip : PlayableAsset, ITimelineClipAsset
    {
        public bool _ExecuteInEditMode;
        public float _yOffset = 400;

        public string _cutsceneIntroLocID1;
        public string _cutsceneIntroLocID2;

        // Factory method that generates a playable based on this asset
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TriggerCutsceneIntroClipBehaviour>.Create(graph, 0);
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
