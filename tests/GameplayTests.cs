/*
 * Plays levels in the running game through TestHost command scripts, then reads the level runner,
 * the map's actors, the camera and the shown UI. The helpers give the UI game model, the runner's
 * state and the first victim on the map, and Run fails on any logged exception. StartWithLevelsWon
 * writes a save with the chosen levels won and the gore question marked as seen or not, so a test
 * can reach a later level straight from the title. Many scripts depend on exact wait lengths,
 * because popups, cinematics and tutorial messages appear on timers.
 */
using System.IO;
using System.Linq;
using GameState;
using GameState.Levels;
using GameState.Models;
using GameState.UIModels;
using Rewired;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The levels as the example plays them: moves, kills, traps, cops and the turn limit, the HUD,
    /// rewind and restart, the pause menu, mother's help, the tutorial, the cinematics and the
    /// episode's end.
    /// </summary>
    public class GameplayTests
    {
        /// <summary>The bonus round's taps, then "Later" to the rating prompt that opens the second level.</summary>
        const string BonusRoundToSecondLevel = "action Confirm\nwait 3\naction Confirm\nwait 3\naction Confirm\nwait 3\naction Confirm\nwait 3\nclick _motherMessagePopup/_cancelButton\nwait 1";

        /// <summary>
        /// These properties read GameStateBehaviour.Instance on every access and cache nothing, so
        /// they follow whichever instance is current.
        /// </summary>
        static GameUIModel Game { get { return GameStateBehaviour.Instance.UIGameModel; } }

        static LevelState State { get { return GameStateBehaviour.Instance.LevelRunner.State; } }

        /// <summary>
        /// The first actor of type Victim1 on the map; First throws if the map holds none.
        /// </summary>
        static ActorBehaviour Victim { get { return MapBehaviour.Instance.Actors.First(a => a.Type == ActorType.Victim1); } }

        static string Run(string commands)
        {
            var log = TestHost.Run(commands);
            Assert.DoesNotContain("Exception:", log);
            return log;
        }

        /// <summary>A fresh game whose save has the given levels won, and the gore choice made or not, started.</summary>
        static void StartWithLevelsWon(bool goreChosen, params string[] levels)
        {
            TestHost.FreshStart();
            var game = TestHost.NewGame();
            foreach (var id in levels)
            {
                game.FindLevel(id).LevelStarted();
                game.FindLevel(id).LevelEnded(true, false, 1f);
            }
            // The key comes from the enum's ToString. False leaves the gore question to be asked
            // when the level starts.
            game.Flags[GameUIModel.SerializableFlag.HasSeen_RatingSelect.ToString()] = goreChosen;
            new SaveGameMechanics(game, false).SaveLocally();
            // The boot log is checked here because StartGame doesn't go through Run.
            Assert.DoesNotContain("Exception:", TestHost.StartGame());
        }

        [Fact]
        public void TwoSwipesWinTheFirstLevelWhichIsRecorded()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            // The two swipes kill the level's one victim, so the body count is 1, and reach the
            // exit; three seconds later the bonus screen is up.
            var log = Run(TestHost.PlayFirstLevel + "\nswipe right\nwait 1\nswipe down\nwait 3");
            Assert.Contains("_bonusScreen", TestHost.Show());
            // The first play is logged as Num Times Played=1.
            Assert.Contains("Analytics event: Level Started {Episode=1, Level=1, Num Times Played=1", log);
            Assert.Contains("Analytics event: Level Finished {Episode=1, Level=1, Won=True, Skipped=False, Quit=False", log);
            Assert.Equal(LevelProgressState.Won, Game.FindLevel("e1_l1").Progress);
            Assert.False(Game.FindLevel("e1_l2").Locked);
            Assert.Equal(1, Game.TotalBodyCount);
        }

        [Fact]
        public void TheScaredVictimFleesOntoATrapTheKillerFollowsAndTheRewindUndoesHisDeath()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            // After the bonus round and the dismissed rating prompt, the right swipe in level 2
            // scares the victim, who flees onto a trap and dies in grid row 2.
            Run(TestHost.PlayFirstLevel + "\nswipe right\nwait 1\nswipe down\nwait 3\n" + BonusRoundToSecondLevel + "\nswipe right\nwait 2");
            Assert.Equal("e1_l2", GameStateBehaviour.Instance.LevelRunner.LevelID);
            Assert.True(Victim.IsDead);
            Assert.Equal(2, Victim.LogicalGridY);

            // The killer follows down onto the same trap, so the level fails and the game over
            // popup opens.
            Run("swipe down\nwait 2");
            Assert.Equal(LevelState.Failed, State);
            Assert.Contains("_gameOverPopup", TestHost.Show());

            // Rewinding undoes only the fatal move and returns to InPlay, and the left then down
            // route wins.
            Run("click _rewindButton\nwait 1");
            Assert.Equal(LevelState.InPlay, State);
            Assert.DoesNotContain("_gameOverPopup", TestHost.Show());
            Run("swipe left\nwait 1\nswipe down\nwait 3");
            Assert.Equal(LevelProgressState.Won, Game.FindLevel("e1_l2").Progress);

            // The camper's face has no chance of stubble, so no camper ever gets it.
            var designer = new Victims.VictimDesigner(Resources.Load<Config.VictimConfig>("Config/Victims/camper"));
            // A thousand designs are drawn, and each must come out with no stubble material.
            Assert.All(Enumerable.Range(0, 1000), i => Assert.Null(designer.DesignVictim().StubbleMaterial));
        }

        [Fact]
        public void TheCopShootsTheKillerInHisSightAndTheRestartButtonSetsTheLevelUpAgain()
        {
            StartWithLevelsWon(true, "e1_l1", "e1_l2");
            // With the first two levels won, the play route opens e1_l3. The cop sees the killer
            // and fails the level while staying alive himself.
            Run(TestHost.PlayFirstLevel + "\nwait 2\nswipe right\nwait 2\nswipe right\nwait 1\nswipe down\nwait 2");
            Assert.Equal("e1_l3", GameStateBehaviour.Instance.LevelRunner.LevelID);
            Assert.Equal(LevelState.Failed, State);
            Assert.False(MapBehaviour.Instance.Actors.First(a => a.IsCop).IsDead);

            // A restart returns the killer to column 1 and the victim to life, and counts one
            // restart.
            Run("click _restartButton\nwait 2");
            Assert.Equal(LevelState.InPlay, State);
            Assert.Equal(1, MapBehaviour.Instance.Player.LogicalGridX);
            Assert.False(Victim.IsDead);
            Assert.Equal(1, GameStateBehaviour.Instance.LevelRunner.NumRestarts);
        }

        [Fact]
        public void TheCountdownRunsOutTheSwatTeamDropsInAndTheRewindGivesTheTurnBack()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            // The approval is queued before the buy click, so the store flow succeeds and e2_l1
            // starts.
            UnityPurchasing.TestApprove("episode_2");
            Run("click _titleScreenHandHeldPrefab(Clone)/_playButton\nwait 2\naction Navigate_Right\nwait 1\nclick _frontendPayToUnlockButton\nwait 1\n" +
                "click _episodePack/_buyButton\nwait 2\nclick _frontendPlayButton\nwait 2\nclick _frontendPlayButton\nwait 3");
            Assert.Equal("e2_l1", GameStateBehaviour.Instance.LevelRunner.LevelID);
            // The level begins with 4 turns, and the three moves below count it down to 1 (4 − 3).
            Assert.Contains("_countdown/_turnCountValue: 4", TestHost.Show());

            Run("swipe right\nwait 2\nswipe left\nwait 1\nswipe right\nwait 1");
            Assert.Contains("_countdown/_turnCountValue: 1", TestHost.Show());
            // The fourth move uses the last turn. The count reaches 0, the level fails and the
            // SWAT drop is shown.
            Run("swipe left\nwait 2");
            Assert.Equal(LevelState.Failed, State);
            Assert.True(MapBehaviour.Instance.DropSwat.gameObject.activeSelf);
            Assert.Contains("_countdown/_turnCountValue: 0", TestHost.Show());

            // The rewind gives back one turn, so the count shows 1 again and play resumes.
            Run("action Gameplay_Rewind\nwait 1");
            Assert.Equal(LevelState.InPlay, State);
            Assert.Contains("_countdown/_turnCountValue: 1", TestHost.Show());
        }

        [Fact]
        public void TheMoveActionsAndTheStickSlideTheKiller()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            // The move action slides the killer to column 3, killing the victim on the way.
            Run(TestHost.PlayFirstLevel + "\naction Gameplay_MoveRight\nwait 1");
            Assert.Equal(3, MapBehaviour.Instance.Player.LogicalGridX);
            Assert.True(Victim.IsDead);

            // A negative vertical axis, held for five frames and then released, moves the killer
            // as the down swipe does and reaches the exit.
            HostInput.SetAxis("Move_Vertical", -1f);
            Run("frames 5");
            HostInput.SetAxis("Move_Vertical", 0f);
            Run("wait 2");
            Assert.Equal(LevelProgressState.Won, Game.FindLevel("e1_l1").Progress);
        }

        [Fact]
        public void TheHudMarksTheDeadOpensTheWeaponsAndTogglesTheView()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            Run(TestHost.PlayFirstLevel + "\nswipe right\nwait 1.2");
            // After one kill, a death marker on the map shows the count 1.
            Assert.Contains("Map/_deathMarkerPrefab(Clone)/_text: 1", TestHost.Show());

            var overhead = CameraBehaviour.Instance.OverHeadView;
            Run("click _isometricViewButton");
            Assert.NotEqual(overhead, CameraBehaviour.Instance.OverHeadView);
            // The toggle also stores the new mode in the CameraMode_Overhead flag. GetFlag's
            // result is compared with true, so a missing flag counts as false.
            Assert.Equal(!overhead, Game.GetFlag(GameUIModel.SerializableFlag.CameraMode_Overhead.ToString()) == true);

            Run("click _weaponSelectButton\nwait 1");
            Assert.Contains("_weaponSelectPopup", TestHost.Show());
        }

        [Fact]
        public void ThePauseMenuLeavesTheLevelForTheEpisodeSelectThroughTheEndEpisodeAd()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            Run(TestHost.PlayFirstLevel + "\nclick _settingGear\nwait 1");
            Assert.Contains("_pauseMenuPopup", TestHost.Show());
            // The gear and the Gameplay_Pause action both open the pause menu.
            Run("click _continueButton\nwait 1\naction Gameplay_Pause\nwait 1");
            Assert.Contains("_pauseMenuPopup", TestHost.Show());

            // Quitting shows the end-episode ad and logs the level as quit. The level stays Open
            // rather than failed, and the map drops its player.
            var log = Run("click _quitButton\nwait 3");
            Assert.Contains("Analytics event: Ad Interaction {adType=EndEpisode, adInteraction=Show", log);
            Assert.Contains("Analytics event: Level Finished {Episode=1, Level=1, Won=False, Skipped=False, Quit=True", log);
            Assert.Equal(LevelState.Left, State);
            Assert.Contains("_episodeSelectScreen", TestHost.Show());
            Assert.Equal(LevelProgressState.Open, Game.FindLevel("e1_l1").Progress);
            Assert.Null(MapBehaviour.Instance.Player);
        }

        [Fact]
        public void MotherGivesTheHintAfterTheAdAndSkipsTheLevel()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            // Mother's help is offered once her popup is confirmed. Taking the hint shows its text
            // and sets UsedHint.
            Run(TestHost.PlayFirstLevel + "\naction Gameplay_MotherHelp\nwait 2\nclick _motherMessagePopup/_confirmButton\nwait 3\nclick _getHintButton\nwait 2");
            Assert.Contains("_motherMessageText: Slide toward the victims; walls stop you.", TestHost.Show());
            Assert.True(GameStateBehaviour.Instance.LevelRunner.UsedHint);

            // Her choices are there only after her ad.
            Run("click _motherMessagePopup/_confirmButton\nwait 1\nclick _headButton\nwait 2");
            // Without a second ad, the skip button can't be clicked, and TestHost.Run throws
            // ArgumentException.
            Assert.Throws<System.ArgumentException>(() => TestHost.Run("click _skipLevelButton"));
            // After her second ad the skip marks the level Skipped and loads e1_l2, and the cancel
            // there closes the prompt and returns to play.
            Run("click _motherMessagePopup/_confirmButton\nwait 3\nclick _skipLevelButton\nwait 2\nclick _motherMessagePopup/_confirmButton\nwait 4");
            Assert.Equal(LevelProgressState.Skipped, Game.FindLevel("e1_l1").Progress);
            Assert.Equal("e1_l2", GameStateBehaviour.Instance.LevelRunner.LevelID);
            Run("click _motherMessagePopup/_cancelButton\nwait 1");
            Assert.Equal(LevelState.InPlay, State);

            // A message that times out makes way for the next one.
            var mother = UIManager._instance._motherMessagePopup;
            // The first message times out after 1 second and the second waits for OK, so after 4
            // seconds the second one is showing.
            mother.QueueMessage("Timer message", UIMotherMessagePopup.Emote.Crazy, 1f, UIMotherMessagePopup.Emote.Astonished, false, null);
            mother.QueueMessage("Next message", UIMotherMessagePopup.Emote.Crazy, "OK", UIMotherMessagePopup.Emote.Crazy, false, null);
            Run("wait 4");
            Assert.Contains("_motherMessageText: Next message", TestHost.Show());
        }

        [Fact]
        public void MothersSolutionReplaysTheLevelFromItsStartToTheWin()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            // The 0.2-second wait catches the solution while it is playing with the HUD hidden;
            // four more seconds carry it to the win.
            Run(TestHost.PlayFirstLevel + "\nswipe right\nwait 1\nclick _headButton\nwait 2\nclick _motherMessagePopup/_confirmButton\nwait 3\nclick _getSolutionButton\nwait 2\n" +
                "click _motherMessagePopup/_confirmButton\nwait 0.2");
            Assert.True(SolutionPlayerBehaviour.Instance.PlayingHint);
            Assert.DoesNotContain("_hudScreen", TestHost.Show());

            Run("wait 4");
            Assert.Equal(LevelProgressState.Won, Game.FindLevel("e1_l1").Progress);
        }

        [Fact]
        public void RestartingTheLevelAgainAndAgainBringsUpMothersHelpPrompt()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            var popup = UIManager._instance._motherMessagePopup._animator_Popup;
            // Two rewind-and-restart rounds leave the help prompt hidden on animator layer 1. The
            // next rewind reveals it.
            Run(TestHost.PlayFirstLevel + "\naction Gameplay_Rewind\nwait 1\naction Gameplay_Restart\nwait 2\naction Gameplay_Rewind\nwait 1\naction Gameplay_Restart\nwait 2");
            Assert.False(popup.GetCurrentAnimatorStateInfo(1).IsName("HelpPromptRevealed"));

            Run("action Gameplay_Rewind\nwait 1");
            Assert.True(popup.GetCurrentAnimatorStateInfo(1).IsName("HelpPromptRevealed"));
        }

        [Fact]
        public void TheFirstLevelsTutorialHintsTheKillAndTheExitOnceThroughARestart()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            // Eleven idle seconds in level 1 bring the first tutorial hint.
            Run(TestHost.PlayFirstLevel + "\nwait 11");
            Assert.Contains("_motherMessageText: Swipe toward the camper.", TestHost.Show());
            // A restart keeps the tutorial going.
            Run("click _motherMessagePopup/_confirmButton\nwait 1\naction Gameplay_Rewind\nwait 1\naction Gameplay_Restart\nwait 2\nswipe right\nwait 2");
            Assert.Contains("_motherMessageText: Good. Every victim must die", TestHost.Show());
            Run("click _motherMessagePopup/_confirmButton\nwait 11");
            Assert.Contains("_motherMessageText: Now swipe to the exit.", TestHost.Show());
            // TutorialDone is set once the exit hint has shown, so after the restart below, 13
            // idle seconds bring no kill hint.
            Assert.True(Game.GetFlag("TutorialDone") == true);

            Run("click _motherMessagePopup/_confirmButton\nwait 1\naction Gameplay_Rewind\nwait 1\naction Gameplay_Restart\nwait 13");
            Assert.DoesNotContain("_motherMessageText: Swipe toward", TestHost.Show());
        }

        [Fact]
        public void TheLastLevelOpensOnItsTimelineCaptionGoreChoiceAndSubtitle()
        {
            StartWithLevelsWon(false, "e1_l1", "e1_l2");
            // The shortened wait catches the intro caption. With the gore question unseen, 1.2
            // seconds more bring the rating popup.
            Run(TestHost.PlayFirstLevel.Replace("wait 3", "wait 1.5"));
            Assert.Contains("_cutsceneIntroText: <size=60>Lakeside Camp / <size=92>The Last Night", TestHost.Show());
            Run("wait 1.2");
            Assert.Contains("_ratingSelectPopup", TestHost.Show());

            // Choosing gore logs the initial choice, and the level's subtitle follows within 0.6
            // seconds.
            Assert.Contains("Analytics event: Initial Gore Choice {Gore On=True}", Run("click _goreButton\nwait 0.6"));
            Assert.Contains("_subtitleText: Someone is still out there. / And the sheriff is watching the road.", TestHost.Show());
            Run("wait 2");
            Assert.Contains("_hudScreen", TestHost.Show());
            Assert.Equal(LevelState.InPlay, State);
        }

        [Fact]
        public void WinningTheEpisodesLastLevelRunsItsBonusKillWhichSavesThenTheEndAndTheCreditsOverTheTitle()
        {
            StartWithLevelsWon(true, "e1_l1", "e1_l2");
            // These swipes clear the episode's last level, and the state becomes WonEpisode rather
            // than a plain win.
            Run(TestHost.PlayFirstLevel + "\nwait 2\nswipe right\nwait 2\nswipe left\nwait 1\nswipe down\nwait 1\nswipe right\nwait 2\nswipe down\nwait 3");
            Assert.Equal(LevelState.WonEpisode, State);
            Assert.Contains("_bonusScreen", TestHost.Show());

            // A hit, its reward, and back to the title under the end popup.
            Run("wait 1.6\naction Confirm\nwait 4\naction Confirm\nwait 2\naction Confirm\nwait 2");
            var shown = TestHost.Show();
            Assert.Contains("_endGamePopup", shown);
            Assert.Contains("_titleScreenHandHeldPrefab(Clone)", shown);
            Run("action Confirm\nwait 1");
            Assert.Contains("_creditsPopup", TestHost.Show());
            // The credits run for about ten seconds and close, and the end popup goes with them.
            Run("wait 11");
            Assert.DoesNotContain("_endGamePopup", TestHost.Show());

            // The bonus kill saved the episode's end.
            TestHost.Restart();
            // Only a saved bonus kill can make the episode read as complete after the restart.
            Assert.True(Game.FindEpisode("episode_1").Completed);
        }

        [Fact]
        public void SkippingTheEpisodesLastLevelEndsTheEpisodeAsItsWinDoes()
        {
            StartWithLevelsWon(true, "e1_l1", "e1_l2");
            // The last level is skipped through mother's help instead of being won.
            var log = Run(TestHost.PlayFirstLevel + "\nwait 2\nclick _headButton\nwait 2\nclick _motherMessagePopup/_confirmButton\nwait 3\nclick _skipLevelButton\nwait 2\nclick _motherMessagePopup/_confirmButton\nwait 2");
            Assert.Contains("Analytics event: Level Finished {Episode=1, Level=3, Won=False, Skipped=True", log);
            // The episode end counts the two saved wins and the one skip separately, and the state
            // still becomes WonEpisode with the bonus screen.
            Assert.Contains("Analytics event: Episode Finished {Episode=1, Num Levels Won=2, Num Levels Skipped=1}", log);
            Assert.Equal(LevelState.WonEpisode, State);
            Assert.Equal("e1_l3", GameStateBehaviour.Instance.LevelRunner.LevelID);
            Assert.Contains("_bonusScreen", TestHost.Show());
        }
    }
}
