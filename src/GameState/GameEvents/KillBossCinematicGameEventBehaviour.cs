/*
 * Plays the level's post cinematic with the boss victim's design and the current weapon, and when
 * it finishes wins the level and then the episode. Nothing happens when
 * GameStateBehaviour.Instance is null.
 */
using System.Linq;

namespace GameState.GameEvents {
    public class KillBossCinematicGameEventBehaviour : GameEventBehaviourBase {
        protected override void Run() {
            if (GameStateBehaviour.Instance != null) {
                // Expects the actor flagged IsBoss by an earlier event; SingleOrDefault throws if
                // more than one actor is flagged.
                ActorBehaviour bossVictim = 
                    MapBehaviour.Instance.Actors
                                         .SingleOrDefault(a => a.IsBoss);

                // AfterCinematic is passed as the completion callback, so winning waits for the
                // cinematic.
                CinematicManager._instance.PlayCinematic(_gameEventModel.Level.PostCinematic,
                                                         AfterCinematic,
                                                         bossVictim.VictimDesign,
                                                         GameStateBehaviour.Instance.UIGameModel.CurrentWeapon,
                                                         isPostCinematic: true);
            }
        }
        /// <summary>
        /// Checks the instance again because it runs later, as the cinematic's callback.
        /// </summary>
        protected void AfterCinematic() {
            if (GameStateBehaviour.Instance == null) {
                return;
            }

            // WinLevel is called before WinEpisode.
            GameStateBehaviour.Instance.LevelRunner.WinLevel();
            GameStateBehaviour.Instance.LevelRunner.WinEpisode();

        }
    }
}
