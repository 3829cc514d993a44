/*
 * Base for ambient events that run DoTimedAction repeatedly. Time accumulates only while the
 * behaviour is running, the subclass's preconditions hold and the level is not paused. A resume
 * event from the level runner restarts the count from zero.
 */
using UnityEngine;

namespace GameState.GameEvents
{
    public abstract class RecurringGameEventBehaviour : AmbientGameEventBehaviour {
        /// <summary>
        /// Seconds of qualifying time between actions; at 0 or less the action runs on every
        /// qualifying frame.
        /// </summary>
        public float        FrequencyInSeconds;

        /// <summary>
        /// Seconds accumulated toward the next action; kept, not reset, while preconditions fail.
        /// </summary>
        float _elapsedTime;

        protected abstract void     DoTimedAction();
        protected abstract bool     AllPreconditionsMet();

        /// <summary>
        /// Resets the count so the full interval must pass again after gameplay resumes.
        /// </summary>
        private void F13LevelRunner_ResumeGameplay(object sender, System.EventArgs e) {
            _elapsedTime = 0;
        }

        /// <summary>
        /// Subscribes once when the component starts.
        /// </summary>
        private void Start() {
            MapBehaviour.Instance.f13LevelRunner.ResumeGameplay += F13LevelRunner_ResumeGameplay;
        }

        /// <summary>
        /// AllPreconditionsMet is checked before the null and pause checks, so subclasses run their
        /// check every running frame.
        /// </summary>
        void Update() {
            if (    isRunning
                &&  AllPreconditionsMet()
                &&  GameStateBehaviour.Instance != null
                &&  !GameStateBehaviour.Instance.LevelRunner.IsPaused ) {
                _elapsedTime += Time.deltaTime;
                // Example: FrequencyInSeconds 5 fires on the frame the total reaches 5 or more.
                if ( _elapsedTime >= FrequencyInSeconds ) {
                    // Resets to zero rather than subtracting, so any overshoot past the interval
                    // is dropped.
                    _elapsedTime = 0;
                    DoTimedAction();
                }
            }
        }
    }
}
