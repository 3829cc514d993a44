using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

namespace TimelineExtension
{
    [System.Serializable]
    public class TriggerHapticBehaviour : PlayableBehaviour
    {
        public TriggerHapticClip _clip;
        public IExposedPropertyTable _Resolver;
        
        public bool _onBehaviouerPlayCalled = false;

        /// <summary>
        /// Plays one feedback at clip start. Pause and destroy have nothing to undo, unlike the
        /// subtitle clip.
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
            _onBehaviouerPlayCalled = true;

            // With no game state instance, or haptics switched off in settings, the clip plays
            // with no vibration.
            if(GameState.GameStateBehaviour.Instance != null && GameState.GameStateBehaviour.Instance.Settings.HapticsOn.Value)
            {
                iOSHapticFeedback.Instance.Trigger((iOSHapticFeedback.iOSFeedbackType)_clip._hapticType);
            }
        } 

        public override void OnPlayableDestroy(Playable playable)
        {
            base.OnPlayableDestroy(playable);

            if (!Application.isPlaying)
            {
                return;
            }            
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            if (!Application.isPlaying)
            {
                return;
            }
        }
    }
}
