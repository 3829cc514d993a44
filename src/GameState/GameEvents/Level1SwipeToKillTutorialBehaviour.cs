/*
 * Shows the dialog every FrequencyInSeconds while at least one Victim1 actor is alive.
 */
using UnityEngine;

namespace GameState.GameEvents
{
    public class Level1SwipeToKillTutorialBehaviour : TimedDialogGameEventBehaviour
    {
        /// <summary>
        /// Returns true on the first living Victim1; no Victim1 at all gives false.
        /// </summary>
        protected override bool AllPreconditionsMet()
        {
            foreach (ActorBehaviour actor in MapBehaviour.Instance.Actors)
            {
                if (actor.Type == ActorType.Victim1 && !actor.IsDead)
                {
                    return true;
                }
            }

            return false;
        }

        protected override void DoTimedAction()
        {
            ShowDialog();
        }
    }
}
