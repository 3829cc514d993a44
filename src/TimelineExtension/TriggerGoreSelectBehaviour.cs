using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

namespace TimelineExtension
{
    [System.Serializable]
    public class TriggerGoreSelectBehaviour : PlayableBehaviour
    {
        public TriggerGoreSelectClip _clip;

        public IExposedPropertyTable _Resolver;
        
        public bool _onBehaviouerPlayCalled = false;

        /// <summary>
        /// Asks for the content rating once, pausing the director until the popup answers.
        /// </summary>
        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // This is called when the playable becomes active during playback (i.e. When the timeline crosses, scrubs through, or otherwise triggers the beginning of a playable).
            // This is also called when an instance of an active pausable changes playable play speed.

            if (!Application.isPlaying)
            {
                return;
            }

            // When no rating choice is needed, the timeline simply plays on.
            if(!UIManager._instance.ShouldShowRatingsSelect())
                return;

            if(_onBehaviouerPlayCalled)
                return;

            // Set before showing the popup, so a repeated OnBehaviourPlay, such as one from a
            // speed change, cannot open a second popup.
            _onBehaviouerPlayCalled = true;
            UIManager._instance.ShowRatingSelectPopup(OnGoreChoiceEvent);
            // _Resolver must be the PlayableDirector; otherwise the cast gives null and Pause
            // throws.
            PlayableDirector director = _Resolver as PlayableDirector;
            director.Pause();
        } 

        /// <summary>
        /// True resumes the paused timeline. False plays the blood transition, and the director is
        /// stopped only when that completes.
        /// </summary>
        public void OnGoreChoiceEvent(bool gore)
        {
            PlayableDirector director = _Resolver as PlayableDirector;
            if(gore)
            {
                director.Resume();
            }
            else
            {
                UIManager._instance.StartBloodTransitionCharacterSelectToLevelIntro(OnTransitionCompleteEvent);
            }
        }

        void OnTransitionCompleteEvent()
        {
            PlayableDirector director = _Resolver as PlayableDirector;
            // Stop the timeline first, then hide the popup that was left up during the transition.
            director.Stop();

            UIManager._instance._ratingSelectPopup.Hide();
        }
    }
}
