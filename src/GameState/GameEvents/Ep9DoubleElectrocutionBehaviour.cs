/*
 * Watches each frame for a setup where two SWAT cops face set directions and the player and a
 * victim stand on set tiles, then marks that victim as boss and flags the final cutscene. Start
 * caches the player, the actors with VictimID 100 and 101, and the two SWAT cops chosen by their
 * grid positions at that moment. _eventFired makes the trigger happen at most once.
 */
using UnityEngine;

namespace GameState.GameEvents
{
    public class Ep9DoubleElectrocutionBehaviour : AmbientGameEventBehaviour {
        ActorBehaviour _jason, _victim1, _victim2, _swatCopLeft, _swatCopRight;
        /// <summary>
        /// Set when the event fires so later frames skip the check.
        /// </summary>
        bool _eventFired;
        /// <summary>
        /// Facing vectors compared by Equals: east is (1,0), north is (0,1).
        /// </summary>
        IntVector2 _facingEast = new IntVector2(1, 0),
                   _facingNorth = new IntVector2(0, 1);

        private void Start() {
            foreach (ActorBehaviour actor in MapBehaviour.Instance.Actors) {
                if (actor.IsPlayer)
                    _jason = actor;
                if (actor.VictimID == 100)
                    _victim1 = actor;
                if (actor.VictimID == 101) {
                    _victim2 = actor;
                    Debug.Log(_victim2.name);
                }

                // The two cops are told apart only by where they stand when Start runs; a SwatCop
                // at any other tile is not cached.
                if (actor.Type == ActorType.SwatCop) {
                    if (actor.LogicalGridX == 1 && actor.LogicalGridY == 5) {
                        _swatCopLeft = actor;
                    }
                    if (actor.LogicalGridX == 4 && actor.LogicalGridY == 2) {
                        _swatCopRight = actor;
                    }
                }
            }
        }

        void Update() {
            if (SolutionPlayerBehaviour.Instance != null
             && SolutionPlayerBehaviour.Instance.PlayingHint) {
                return;
            }
            // Skipped while a hint is playing, before running, and after firing.
            if (isRunning && !_eventFired) {
                // Requires the left cop facing east, the right cop facing north, the player at
                // (1,4) and VictimID 100 at (8,4).
                if (_swatCopLeft.FacingVector.Equals(_facingEast) && _swatCopRight.FacingVector.Equals(_facingNorth)) {
                    if (_jason.LogicalGridX == 1 && _jason.LogicalGridY == 4) {
                        if (_victim1.LogicalGridX == 8 && _victim1.LogicalGridY == 4) {
                            // Set before the boss flag so the event cannot fire twice.
                            _eventFired = true;
                            _victim1.IsBoss = true;
                            MapBehaviour.Instance.AnimationWillTriggerFinalCutscene = true;
                        }
                    }
                }
            }
        }
    }
}
