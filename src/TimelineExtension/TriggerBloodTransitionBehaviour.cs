using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

namespace TimelineExtension
{
    [System.Serializable]
    public class TriggerBloodTransitionBehaviour : PlayableBehaviour
    {
        public TriggerBloodTransitionClip _clip;
        public IExposedPropertyTable _Resolver;

        /// <summary>
        /// Runs only in play mode, so scrubbing in the editor never starts a transition. _showText
        /// picks the variant, and neither is given a completion callback.
        /// </summary>
        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // This is called when the playable becomes active during playback (i.e. When the timeline crosses, scrubs through, or otherwise triggers the beginning of a playable).
            // This is also called when an instance of an active pausable changes playable play speed.

            if (!Application.isPlaying)
            {
                return;
            }

            if(_clip._showText)
                UIManager._instance.StartBloodTransitionCharacterSelectToLevelIntro(null);
            else 
                UIManager._instance.StartBloodTransitionCharacterSelectToLevelIntroNoText(null);
        }
    }
}
