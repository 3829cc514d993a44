using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

namespace TimelineExtension
{
    [System.Serializable]
    public class TriggerCutsceneIntroClipBehaviour : PlayableBehaviour
    {
        public TriggerCutsceneIntroClip _clip;
        public IExposedPropertyTable _Resolver;
        
        public bool _onBehaviouerPlayCalled = false;

        /// <summary>
        /// Shows the caption when the clip starts. Pause or destroy clears it, so it lasts only
        /// while the clip is active.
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

            UIManager._instance._cinematicOverlayPopup.SetCutsceneIntroText(_clip._cutsceneIntroLocID1, _clip._cutsceneIntroLocID2, _clip._yOffset);
        } 

        public override void OnPlayableDestroy(Playable playable)
        {
            base.OnPlayableDestroy(playable);

            if (!Application.isPlaying)
            {
                return;
            }

            // Clears the caption when the graph is torn down, so it does not outlive the timeline.
            UIManager._instance._cinematicOverlayPopup.SetCutsceneIntroText(null,null,0);
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            if (!Application.isPlaying)
            {
                return;
            }

            // Pause also fires when the clip ends or the director pauses, and either clears the
            // caption here.
            UIManager._instance._cinematicOverlayPopup.SetCutsceneIntroText(null,null,0);
        }
    }
}
