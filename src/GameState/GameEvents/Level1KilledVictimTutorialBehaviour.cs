/*
 * Shows a dialog once, a set delay after any Victim1 actor has died. The first qualifying unpaused
 * frame starts a real-time timer and registers a pending delayed message with the input handler. A
 * later frame past the deadline removes that pending entry, shows the dialog and stops the
 * behaviour.
 */
using UnityEngine;

namespace GameState.GameEvents
{
    public class Level1KilledVictimTutorialBehaviour : AmbientGameEventBehaviour {
        /// <summary>
        /// Delay in seconds between the first qualifying frame and the dialog.
        /// </summary>
        public float DelayInSeconds = 0;

        /// <summary>
        /// Deadline measured on Time.realtimeSinceStartup, which is not scaled by Time.timeScale.
        /// </summary>
        float _triggerTime;
        bool  _timerStarted;

        /// <summary>
        /// True as soon as any Victim1 actor is dead; false when none exist.
        /// </summary>
        protected bool AllPreconditionsMet()
        {
            foreach (ActorBehaviour actor in MapBehaviour.Instance.Actors)
            {
                if (actor.Type == ActorType.Victim1 && actor.IsDead)
                {
                    return true;
                }
            }
            return false;
        }

        void Update() {
            if (!isRunning) {
                return;
            }
            // The deadline branch does not check pause, so a started timer still fires during a
            // pause. Example: DelayInSeconds 2 started at 10.0 fires on the first frame after
            // 12.0.
            if ( _timerStarted && Time.realtimeSinceStartup > _triggerTime ) {
                // Balances the AddDelayedMessagePending made when the timer started.
                HandleInputBehaviour.Instance.RemoveDelayedMessagePending();
                ShowDialog();
                // Stops the behaviour so the dialog shows once.
                isRunning = false;
            }
            else if ( !_timerStarted
                   && AllPreconditionsMet()
                   && GameStateBehaviour.Instance != null
                   && !GameStateBehaviour.Instance.LevelRunner.IsPaused ) {
                HandleInputBehaviour.Instance.AddDelayedMessagePending();
                _timerStarted  = true;
                // The timer only starts while the level is not paused.
                _triggerTime   = Time.realtimeSinceStartup + DelayInSeconds;
            }
        }
    }
}
