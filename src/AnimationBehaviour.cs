/*
 * Receives animation keyframe events on an actor's model and relays them. Most go to the
 * ActorBehaviour found in Start, while music, decorations, screen shake and zoom flags go to the
 * map, audio and game-state singletons. MarkAnimationStart bumps Kills and sets State to Start,
 * SlowTime sets Slow, and MarkAnimationEnd returns it to Done and clears PreventSlowdown and
 * PreventEffects. PreventEffects silences sounds and floating text until that end event, and
 * DontRunOnce makes the next flee event be skipped. Relays that use Parent need Start to have run
 * first.
 */
using UnityEngine;
using System;
using DG.Tweening;
using GameState;
using UnityEngine.Events;
using UnityEngine.Serialization;

//These methods should be called from the animation files "keyframe events"

public class AnimationBehaviour : MonoBehaviour {

    /// <summary>
    /// Set only by ZoomIn for a slow last kill and cleared by ZoomOut, so the pair toggles it once
    /// per zoom.
    /// </summary>
    public bool IsZoomed { get; private set; }

    /// <summary>
    /// Reset to 0 in Start and incremented by each MarkAnimationStart, so it counts animation
    /// starts since this component started.
    /// </summary>
    public int Kills = 0;
    public ActorBehaviour Parent;
    /// <summary>
    /// Cleared by MarkAnimationEnd, so a value set during one animation does not carry into the
    /// next.
    /// </summary>
    public bool PreventSlowdown = false;

    public const float FullSpeed = 1;
    public const float SlowSpeed = 0.1f;

    /// <summary>
    /// Static, so one value applies to every instance; RestoreTime targets FullSpeed times this, so
    /// a factor of 2 gives a timeScale of 2.
    /// </summary>
    public static float SpeedFactor = 1;

    public AnimationState State = AnimationState.Done;

    /// <summary>
    /// One-shot flag: TriggerRun clears it after skipping a single flee, while TriggerRotate only
    /// reads it, so rotate events stay skipped until a run event consumes it.
    /// </summary>
    internal bool DontRunOnce = false;
    internal bool IsBusted = false;
    internal bool IsBusting = false;
    /// <summary>
    /// Blocks PlaceSFXText, PlaySound and PlaySoundOnActor while set; MarkAnimationEnd clears it.
    /// </summary>
    internal bool PreventEffects = false;


    private CameraBehaviour _animCamera;

    public void MarkAnimationStart() {
        Kills++;
        State = AnimationState.Start;
    }

    public void MarkAnimationEnd() {
        State = AnimationState.Done;
        PreventSlowdown = false;
        PreventEffects = false;
    }

    public void EnableDecoration(string deconame){
        MapBehaviour.Instance.EnableDecoration(deconame);
    }

    public void DisableDecoration(string deconame){
        MapBehaviour.Instance.DisableDecoration(deconame);
    }

    public void AnimHaptic(int type)
    {
        // Haptics fire only when the game state exists and its HapticsOn setting is true; the
        // integer is cast straight to the feedback enum, so the keyframe must pass a valid member
        // number.
        if (GameStateBehaviour.Instance != null && GameStateBehaviour.Instance.Settings.HapticsOn.Value)
        {
            iOSHapticFeedback.Instance.Trigger((iOSHapticFeedback.iOSFeedbackType) type);
        }
    }

    public void PlayMusic(string music) {
        AudioManagerBehaviour.Instance.PlayMusic(music);
    }

    /// <summary>
    /// Returns to the map's LevelMusic after a keyframe switched tracks with PlayMusic.
    /// </summary>
    public void ResumeLevelMusic() {
        AudioManagerBehaviour.Instance.PlayMusic(MapBehaviour.Instance.LevelMusic);
    }

    public void PauseMusic() {
        AudioManagerBehaviour.Instance.PauseMusic();
    }

    public void PlaceSFXText(string text) {
        if (PreventEffects) {
            return;
        }
        Parent.PlaySFXText(text);
    }

    /// <summary>
    /// Does nothing while the solution player shows a hint. The map's will-trigger flag is promoted
    /// to TriggeringFinalCutscene, and that flag, however it was set, fires the BossKill game
    /// event, marks the parent as running a cutscene, clears its special status and starts a
    /// special turn; without a game state only the promotion happens.
    /// </summary>
    public void PlayCutScene(string cutscene) {
		if (SolutionPlayerBehaviour.Instance.PlayingHint) {
			return;
		}
        //flag final cutscene from normal anim if the episode is ending with a normal kill
        if (MapBehaviour.Instance.AnimationWillTriggerFinalCutscene) {
            MapBehaviour.Instance.TriggeringFinalCutscene = true;
        }

        if (MapBehaviour.Instance.TriggeringFinalCutscene && GameState.GameStateBehaviour.Instance != null) {
            GameState.GameStateBehaviour.Instance.UIGameModel.PlayingLevel.FireGameEvent(Config.TriggerType.BossKill);
            Parent.IsCutsceneRunning = true;
            Parent.IsSpecial = false;
            MapBehaviour.Instance.SetSpecialTurn(true);
        }

    }

    /// <summary>
    /// Resumes a paused level runner, or wins the episode if the runner is ending it; in any other
    /// state it changes nothing.
    /// </summary>
    private void AfterCutScene() {
        //resume from precinematic
        if (GameState.GameStateBehaviour.Instance != null)
        {
	        if (GameState.GameStateBehaviour.Instance.LevelRunner.State == GameState.Levels.LevelState.Paused)
	        {
		        GameState.GameStateBehaviour.Instance.LevelRunner.Resume();
			}
	        else if (GameState.GameStateBehaviour.Instance.LevelRunner.State == GameState.Levels.LevelState.EndingEpisode)
	        {
				GameState.GameStateBehaviour.Instance.LevelRunner.WinEpisode();
		        return;
	        }
		}
    }

    public void PlayKillScene(string cutscene) {
    }

    /// <summary>
    /// Resumes the level runner without checking its state, unlike AfterCutScene.
    /// </summary>
    private void AfterKillScene() {
        if (GameState.GameStateBehaviour.Instance != null) {
            GameState.GameStateBehaviour.Instance.LevelRunner.Resume();
        }
    }

    public void ChangeFace(string face) {
        Parent.ChangeFace(face);
    }

    public void ChangeVictimFace(string face) {
        Parent.ChangeVictimFace(face);
    }

    public void PlaceParticlePrefab(string name) {
        Parent.PlayParticleEffect(name);
    }

    public void PlaceVictimCorpse() {
        Parent.PlaceVictimsCorpse();
    }

	public void PlaceOwnCorpse() {
        Parent.PlaceOwnCorpse();
    }

    public void MarkVictimInvisble() {
        Parent.MarkVictimInvisble();
    }

	public void MarkSelfInvisble() {
        Parent.MarkSelfInvisble();
    }

    public void TriggerVictimQuietDeath() {
        Parent.TriggerVictimQuietDeath();
    }

    public void TriggerDeathAnimation(int deathId) {
        Parent.TriggerDeathAnimation(deathId);
    }

    public void TriggerVictimAnimation() {
        Parent.TriggerVictimAnimation();
    }

    public void ShootKiller() {
        Parent.ShootKiller();
    }

    /// <summary>
    /// Logs only when the game state exists with ShowLog on, prefixing Time.time, as in "12.5:
    /// hit".
    /// </summary>
    public void Print(string str) {
        if (GameState.GameStateBehaviour.Instance != null && GameState.GameStateBehaviour.Instance.ShowLog) {
            Debug.Log(String.Format("{0}: {1}", Time.time, str));
        }
    }

    public void TriggerAnotherAnimation(string name) {
        Parent.TriggerAnotherAnimation(name);
    }

    public void MakeVictimFaceYou() {
        Parent.MakeVictimFaceYou();
    }

    public void FaceVictim() {
        Parent.FaceVictim();
    }

    /// <summary>
    /// Only records the Slow state; it does not change Time.timeScale itself.
    /// </summary>
    public void SlowTime() {
        State = AnimationState.Slow;
    }

    public void ScreenShake() {
        // Shakes for ordinary actors, and for special ones only during hint playback; the shake is
        // skipped while the camera is zooming out.
        if (!Parent.IsSpecial || SolutionPlayerBehaviour.Instance.PlayingHint) {
            if (!CameraBehaviour.Instance.ZoomingOut) {
                MapBehaviour.Instance.ShakeScreen(0.5f, 0.1f);
            }
        }
    }

    public void RestoreTime() {
        // Only raises the time scale: with SpeedFactor 1, a timeScale of 0.1 becomes 1, while one
        // already at 2 is left alone.
        if (Time.timeScale < FullSpeed * SpeedFactor) {
            Time.timeScale = FullSpeed * SpeedFactor;
        }
    }

    public void SwitchCamera(string cameraName) {
        //Gone forever. Since time immemorial. #gta
    }

    public void PlaySound(string filename) {
        if (PreventEffects) {
            return;
        }
        // The three voice names go to the actor's own voice methods through PlaySoundOnActor;
        // every other name plays through the global audio manager.
        switch (filename) {
            case "Scream":
            case "Scared":
            case "cop":
                PlaySoundOnActor(filename);
                break;
            default:
                AudioManagerBehaviour.Instance.PlaySound(filename);
                break;
        }
    }

    public void PlaySoundOnActor(string filename) {
        if (PreventEffects) {
            return;
        }
        if (filename == "Scream") {
            Parent.PlayScream();
        }
        else if (filename == "Scared") {
            Parent.PlayScared();
        }
        else if (filename == "cop") {
            Parent.PlayCop();
        }
        else if (filename.Contains("bloodsquish")) {
            PlaySound(filename);
        }
        else {
            // Any other name plays on the parent actor rather than through the global audio
            // manager.
            Parent.PlaySound(filename);
        }
    }

    public float ZoomOutTime()
    {
        return 0;
    }

    public void TakeScreenShot() {
        // Returns at once when the map already reports a screenshot as taken.
        if (MapBehaviour.Instance.ScreenShotTaken) {
            return;
        }
        bool allDown = true;
        // allDown stays true only if every actor other than Parent is dead or a cop; the scan
        // stops at the first living non-cop.
        foreach (ActorBehaviour actor in MapBehaviour.Instance.Actors) {
            if (!actor.IsDead && !actor.IsCop && !actor.Equals(Parent)) {
                allDown = false;
                break;
            }
        }
    }

    public bool ZoomOut() {
        // Returns true only on the transition out of zoom, so a second call in a row returns
        // false.
        if (IsZoomed) {

            IsZoomed = false;

            return true;
        }

        return false;
    }

    public void ZoomIn() {
        // A missing LastKill is only logged when ShowLog is on; the zoom itself needs a slow last
        // kill and no hint playback, and it ends the special turn before setting IsZoomed.
        if (Parent.LastKill == null && GameState.GameStateBehaviour.Instance != null &&
            GameState.GameStateBehaviour.Instance.ShowLog) {
            Debug.LogWarning("last kill not set, not zooming in");
        }
        if (Parent.LastKill != null && Parent.LastKill.IsSlow && !SolutionPlayerBehaviour.Instance.PlayingHint) {
            MapBehaviour.Instance.SetSpecialTurn(false);
            IsZoomed = true;

        }
    }

    public void TriggerRotate() {
        if (DontRunOnce) {
            return;
        }
        // Skipped while DontRunOnce is set, without clearing it.
        Parent.OnFace.Invoke();
    }

    public void TriggerRun() {
        // Consumes the one-shot flag: this flee event is skipped and the next one runs.
        if (DontRunOnce) {
            if (GameState.GameStateBehaviour.Instance != null && GameState.GameStateBehaviour.Instance.ShowLog) {
                Debug.Log(String.Format("{0}: {1} ignoring run once", Time.time, name));
            }

            DontRunOnce = false;
            return;
        }
        Parent.OnFlee.Invoke();
    }

    public void TriggerTrapEndEffect() {
        // Passes null to the parent's trap-end handler, so no specific trap object is supplied.
        Parent.TriggerTrapAnimationEnded(null);
    }

    private void Start() {
        Kills = 0;
        State = AnimationState.Done;
        // GetComponentInParent also checks this GameObject, so the actor may sit on the same
        // object or any ancestor; Kills and State are reset here for each new instance.
        Parent = GetComponentInParent<ActorBehaviour>();
    }
}
