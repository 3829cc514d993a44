/*
 * Checks every frame for one board arrangement and, once it holds, marks one actor as the boss and
 * flags that the next animation should trigger the final cutscene. Start caches the actors with
 * VictimID 100, 101 and 3008 plus the player. Update stops checking while a hint is playing.
 */
using UnityEngine;

namespace GameState.GameEvents
{
    public class Ep8KillLastVictimBehaviour : AmbientGameEventBehaviour {
        ActorBehaviour _lastVictim, _otherVictim, _bossVictim, _jason;

        /// <summary>
        /// Scans every actor once; a later actor with the same VictimID overwrites an earlier
        /// match.
        /// </summary>
        private void Start() {
            foreach (ActorBehaviour actor in MapBehaviour.Instance.Actors) {
                if (actor.VictimID == 100)
                    _lastVictim = actor;
                if (actor.VictimID == 101)
                    _otherVictim = actor;
                if (actor.VictimID == 3008)
                    _bossVictim = actor;
                if (actor.IsPlayer)
                    _jason = actor;
            }
        }

        void Update() {
            // While a hint solution is playing back, the arrangement is not evaluated.
            if (SolutionPlayerBehaviour.Instance != null 
             && SolutionPlayerBehaviour.Instance.PlayingHint) {
                return;
            }
            // Once the cutscene flag is set, this guard stops further checks, so the boss is
            // marked only once.
            if (isRunning
                && !MapBehaviour.Instance.AnimationWillTriggerFinalCutscene) {
                // Requires VictimID 101 dead, VictimID 100 at (1,7), VictimID 3008 at (2,6) or
                // (3,6), and the player at (1,6).
                if (_otherVictim.IsDead) {
                    if (_lastVictim.LogicalGridX == 1 && _lastVictim.LogicalGridY == 7) {
                        if (_bossVictim.LogicalGridX == 2 || _bossVictim.LogicalGridX == 3) {
                            if (_bossVictim.LogicalGridY == 6 && _jason.LogicalGridX == 1 && _jason.LogicalGridY == 6) {
                                // The IsBoss flag is what KillBossCinematicGameEventBehaviour
                                // searches for when choosing the cinematic's victim design.
                                _bossVictim.IsBoss = true;
                                MapBehaviour.Instance.AnimationWillTriggerFinalCutscene = true;
                            }
                        }
                    }
                }
            }
        }
    }
}
