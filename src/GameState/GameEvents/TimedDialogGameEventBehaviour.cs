/*
 * Shows the dialog every FrequencyInSeconds with no extra precondition.
 */
using UnityEngine;

namespace GameState.GameEvents
{
    public class TimedDialogGameEventBehaviour : RecurringGameEventBehaviour
    {
        protected override bool AllPreconditionsMet()
        {
            return true;
        }

        protected override void DoTimedAction()
        {
            ShowDialog();
        }
    }
}
