/*
 * Shows the dialog every FrequencyInSeconds once no living Victim1 actor remains.
 */
using UnityEngine;

namespace GameState.GameEvents
{
    public class Level1SwipeToExitTutorialBehaviour : TimedDialogGameEventBehaviour
    {
        /// <summary>
        /// Returns true when every Victim1 is dead, and also when there is none.
        /// </summary>
        protected override bool AllPreconditionsMet()
        {
            foreach(ActorBehaviour actor in MapBehaviour.Instance.Actors)
            {
                if(actor.Type == ActorType.Victim1 && !actor.IsDead)
                {
                    return false;
                }
            }

            return true;
        }

        protected override void DoTimedAction()
        {
            ShowDialog();
        }
    }
}
