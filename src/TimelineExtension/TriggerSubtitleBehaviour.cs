using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

namespace TimelineExtension
{
    [System.Serializable]
    public class TriggerSubtitleBehaviour : PlayableBehaviour
    {
        public TriggerSubtitleClip _clip;
        public IExposedPropertyTable _Resolver;
        
        public bool _onBehaviouerPlayCalled = false;

        /// <summary>
        /// Shows the subtitle at clip start; pause or destroy clears it.
        /// </summary>
        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // This is called when the playable becomes active during playback (i.e. When the timeline crosses, scrubs through, or otherwise triggers the beginning of a playable).
            // This is also called when an instance of an active pausable changes playable play speed.

            if (!Application.isPlaying)
            {
                return;
            }

            if(_onBehaviouerPlayCalled)
                return;

            UIManager._instance._cinematicOverlayPopup.SetSubtitleText(_clip._subtitleLocID1, _clip._subtitleLocID2);
        } 

        public override void OnPlayableDestroy(Playable playable)
        {
            base.OnPlayableDestroy(playable);

            if (!Application.isPlaying)
            {
                return;
            }
            
            // Clears the subtitle when the graph is torn down, so it does not stay on screen after
            // the timeline.
            UIManager._instance._cinematicOverlayPopup.SetSubtitleText(null, null);
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            if (!Application.isPlaying)
            {
                return;
            }
            
            // Pause fires at clip end as well as on a director pause, so the subtitle is cleared
            // in both cases.
            UIManager._instance._cinematicOverlayPopup.SetSubtitleText(null, null);
        }
    }
}
