/*
 * Shows the inherited dialog each time the cooldown base class calls DoAction.
 */
using UnityEngine;

namespace GameState.GameEvents
{
    public class DialogWithCooldownGameEventBehaviour : CooldownAndResetGameEventBehaviour
    {
        protected override void DoAction()
        {
            ShowDialog();
        }
    }
}
