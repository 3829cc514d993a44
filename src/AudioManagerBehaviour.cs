/*
 * Central audio controller that loads every clip under Resources "Audio" into a name-keyed
 * dictionary and plays music, final-kill music, effects and UI sounds on separate AudioSources.
 * Awake sets the static Instance and fills Clips, so the play methods work only after it has run.
 * Volumes reach the mixer as exposed decibel parameters, and snapshots switch mixer presets. Each
 * frame, Update counts down the UI sound cooldown, starts the next random murder-marathon track
 * when one ends, and mutes the master bus while an ad shows.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;
using DG.Tweening;


public class AudioManagerBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several instances wake, the last one wins.
    /// </summary>
    public static AudioManagerBehaviour Instance;
    /// <summary>
    /// Keyed by clip.name and filled in Awake only when still null.
    /// </summary>
    public Dictionary<string, AudioClip> Clips;
    public AudioSource EffectsAudioSource;
    public AudioMixer Mixer;
    public AudioSource MusicAudioSource;
	public AudioSource FinalKillMusicAudioSource;
	public AudioSource UISoundEffectBankAudioSource;

    public string CurrentMusic = string.Empty;

    public AudioMixerSnapshot SnapDefault;
    public AudioMixerSnapshot SnapEcho;
    public AudioMixerSnapshot SnapMuffled;
    public AudioMixerSnapshot SnapVideoStore;

    public float GamePitchNormal = 1;
    public float GamePitchSlow = 0.1f;
    public AudioSource UiAudioSource;
    /// <summary>
    /// Non-null means marathon mode is active, and Update chains a new track when the source stops;
    /// PlayMusic and FadeOutFinalKillMusic clear it.
    /// </summary>
    private Config.FinalKillConfig.MurderMarathonMusic _currentMurderMarathonMusic;
    /// <summary>
    /// Set by FadeOutFinalKillMusic so the next PlayFinalKillMusic restarts the clip even while the
    /// fading source is still playing.
    /// </summary>
    private bool _forceFinalKillMusicRestart;
    /// <summary>
    /// Last clamped linear volume from SetMusicVolume; FadeOutMusic starts its fade from this
    /// value.
    /// </summary>
    private float _musicVolume = 0.5f;
    /// <summary>
    /// Seconds of unscaled time before another UI sound may play; starting at 0.1 drops UI sounds
    /// requested in the first 0.1 s.
    /// </summary>
    private float _uiSoundCooldown = 0.1f;


    public void FadeInMusic(float time)
    {
        MusicAudioSource.volume = 0;
		// SetUpdate(true) drives the tween with unscaled time, so the fade still runs while the
		// game is paused or slowed.
		DOTween.To(() => { return MusicAudioSource.volume; }, v => { MusicAudioSource.volume = v; }, 1, time).SetUpdate(true);
    }

    public void FadeOutMusic(float time)
    {
        MusicAudioSource.volume = _musicVolume;
		DOTween.To(() => { return MusicAudioSource.volume; }, v => { MusicAudioSource.volume = v; }, 0, time).SetUpdate(true);
    }

    public void PlayMusic(string filename)
    {
	    // Leaving marathon mode here stops Update from restarting final-kill tracks.
	    _currentMurderMarathonMusic = null;
	    
	    var finalKillConfig = GameState.StartGameBehaviour.Instance.GameConfig.FinalKillConfig;
		// The fade runs before the clip lookup and the same-name check, so repeating the current
		// name fades the playing track in again from 0.
		FadeInMusic(finalKillConfig._musicFadeTime);
	    
        if(!Clips.ContainsKey(filename))
        {
            if(GameState.GameStateBehaviour.Instance != null && GameState.GameStateBehaviour.Instance.ShowLog)
                Debug.LogError("No such song (" + filename + ") in dictionary");
            return;
        }

        // Requesting the track already playing does not restart it.
        if(CurrentMusic != filename)
        {
            if(CurrentMusic != string.Empty && CurrentMusic != null)
                UnloadAudio(CurrentMusic);

            if(filename.Contains("bgm-"))
                MusicAudioSource.pitch = GamePitchNormal;
            else
            {
                // Example: Range gives 0.37, times 2 is 0.74, rounds to 1, divided by 10 gives
                // 0.1; the deviation is always one of -0.2, -0.1, 0, 0.1 or 0.2.
                float roundedPitchDeviation = Mathf.Round(Random.Range(-1f, 1f) * 2) / 10; // to get 0.1 steps.
                MusicAudioSource.pitch = GamePitchNormal + roundedPitchDeviation;
            }

            MusicAudioSource.loop = true;
            MusicAudioSource.clip = Clips[filename];
            MusicAudioSource.Play();
            MusicAudioSource.UnPause();
            CurrentMusic = filename;
        }
    }

	public void PlayFinalKillMusic(AudioClip clip, bool loop, bool forceRestart)
	{
		// Stopping after a clip swap makes the isPlaying check below start the new clip.
		if(FinalKillMusicAudioSource.clip != clip)
		{
			FinalKillMusicAudioSource.clip = clip;
			FinalKillMusicAudioSource.Stop();
		}
        
		// The same clip that is already playing keeps its position unless a restart is forced by
		// the argument or the flag.
		if (!FinalKillMusicAudioSource.isPlaying || forceRestart || _forceFinalKillMusicRestart)
		{
			FinalKillMusicAudioSource.Play();
			_forceFinalKillMusicRestart = false;
		}

		FinalKillMusicAudioSource.loop = loop;
	}

	public Config.FinalKillConfig.MurderMarathonMusic PlayMurderMarathonMusic()
	{
		// A new track is chosen only when none is active or the last one has ended; otherwise the
		// current one is returned, so callers can poll every frame.
		if (_currentMurderMarathonMusic == null || !FinalKillMusicAudioSource.isPlaying) 
		{
			var finalKillConfig = GameState.StartGameBehaviour.Instance.GameConfig.FinalKillConfig;
			_currentMurderMarathonMusic = finalKillConfig.GetRandomMurderMarathonMusic();
			
			// The clip does not loop, so it ends and Update picks the next random track.
			Instance.PlayFinalKillMusic(_currentMurderMarathonMusic._clip, false, true);
			// The fade starts from the current volume, so a source left quiet by
			// FadeOutFinalKillMusic rises back to 1.
			Instance.FadeInFinalKillMusic(finalKillConfig._musicFadeTime, false);
		}

		return _currentMurderMarathonMusic;
	}
	public void FadeInFinalKillMusic(float time, bool resetVolume)
	{
		if(resetVolume)
		{
			FinalKillMusicAudioSource.volume = 0;
		}

		// setIgnoreTimeScale keeps the fade running while time scale is 0 or slowed.
		LeanTween.value(gameObject, (float v) => { FinalKillMusicAudioSource.volume = v; }, FinalKillMusicAudioSource.volume, 1, time).setIgnoreTimeScale(true);
	}

	public void FadeOutFinalKillMusic(float time)
	{
		_currentMurderMarathonMusic = null;
		_forceFinalKillMusicRestart = true;
		LeanTween.value(gameObject, (float v) => { FinalKillMusicAudioSource.volume = v; }, FinalKillMusicAudioSource.volume, 0, time).setIgnoreTimeScale(true);
	}
	
    public void StopMusic()
    {
        MusicAudioSource.Stop();
        CurrentMusic = string.Empty;
    }

    public void PauseMusic()
    {
        MusicAudioSource.Pause();
    }

    public void UnPauseMusic()
    {
        MusicAudioSource.UnPause();
    }

    /// <summary>
    /// PlayOneShot lets effects overlap on the single effects source.
    /// </summary>
    public void PlaySound(string filename)
    {
        if(!Clips.ContainsKey(filename))
        {
            if(GameState.GameStateBehaviour.Instance != null && GameState.GameStateBehaviour.Instance.ShowLog)
                Debug.LogError("No such audio file (" + filename + ") in dictionary");
            return;
        }

        EffectsAudioSource.PlayOneShot(Clips[filename]);
    }

    public void PlayUiSound(string filename)
    {
	    if (string.IsNullOrEmpty(filename))
	    {
		    if(GameState.GameStateBehaviour.Instance != null && GameState.GameStateBehaviour.Instance.ShowLog)
			    Debug.LogWarning("empty sound! are you missing something?");
		    return;
	    }
	    
        if(!Clips.ContainsKey(filename))
        {
            if(GameState.GameStateBehaviour.Instance != null && GameState.GameStateBehaviour.Instance.ShowLog)
                Debug.LogWarning("No such audio file (" + filename + ") in dictionary");
            return;
        }
		
        PlayUiSound(Clips[filename]);
    }

    /// <summary>
    /// After a sound the cooldown is 0.05 s; at 60 fps Update clears it after about three frames,
    /// and requests made in that window are dropped, not queued.
    /// </summary>
    public void PlayUiSound(AudioClip audioClip)
    {
        if(_uiSoundCooldown <= 0)
        {
            _uiSoundCooldown = 0.05f;
            UiAudioSource.PlayOneShot(audioClip);
        }
    }

    public void StopUiSound()
    {
        UiAudioSource.Stop();
    }

    private void Awake()
    {
        using (new ProfileScope())
        {
            Instance = this;
            if(Clips == null)
            {
                Clips = new Dictionary<string, AudioClip>();
                AudioClip[] clips = Resources.LoadAll<AudioClip>("Audio");
                foreach(AudioClip clip in clips)
                    Clips[clip.name] = clip;
            }
        }
    }

    private void Start()
    {
        if(GameState.GameStateBehaviour.Instance != null)
        {
            // Normalises each setting by its range maximum, e.g. Value 5 with Range[1] 10 gives
            // 0.5.
            float musicVol = GameState.GameStateBehaviour.Instance.Settings.MusicVolume.Value / GameState.GameStateBehaviour.Instance.Settings.MusicVolume.Range[1];
            float sfxVol = GameState.GameStateBehaviour.Instance.Settings.SFXVolume.Value / GameState.GameStateBehaviour.Instance.Settings.SFXVolume.Range[1];

            SetMusicVolume(musicVol);
            SetSfxVolume(sfxVol);
        }
    }

    private void Update()
    {
        if (_uiSoundCooldown > 0) 
        {
            _uiSoundCooldown -= Time.unscaledDeltaTime;
        }

        // Marathon tracks play without looping, so this chains the next one as soon as the current
        // one stops.
        if (_currentMurderMarathonMusic != null && !FinalKillMusicAudioSource.isPlaying)
        {
	        PlayMurderMarathonMusic(); 
        }
        
        if (AdManager.Instance)
        {
            // -80 dB is the mixer's silence level, used to mute everything while an ad shows.
            var volume = (AdManager.Instance.IsShowing()) ? -80 : 0;
            Mixer.SetFloat("masterVol", volume);
        }
    }

    public void PlayMusicOnce(string filename)
    {
        if(Clips.ContainsKey(filename) && filename != null)
        {
            UnloadAudio(CurrentMusic);

            if(filename.Contains("bgm-"))
                MusicAudioSource.pitch = GamePitchNormal;
            else
            {
                float roundedPitchDeviation = Mathf.Round(Random.Range(-1f, 1f) * 2) / 10; // to get 0.1 steps.
                MusicAudioSource.pitch = GamePitchNormal + roundedPitchDeviation;
            }

            MusicAudioSource.clip = Clips[filename];
            // CurrentMusic is set, so a later PlayMusic with the same name will not start the
            // looping track.
            MusicAudioSource.PlayOneShot(Clips[filename]);
            CurrentMusic = filename;
        }
        else
        {
            if(GameState.GameStateBehaviour.Instance != null && GameState.GameStateBehaviour.Instance.ShowLog)
                Debug.Log("No such audio file: " + filename);
            // A missing name containing "outro", in any case, falls back to OutroCutsceneDefault,
            // unless that is the one missing.
            if(filename.ToLower().Contains("outro") && filename != "OutroCutsceneDefault")
            {
                // The recursion stops because the fallback name itself is excluded above.
                PlayMusicOnce("OutroCutsceneDefault");
                if(GameState.GameStateBehaviour.Instance != null && GameState.GameStateBehaviour.Instance.ShowLog)
                    Debug.Log("Playing default Outro music");
            }
        }
    }

    public void UnloadAudio(string filename)
    {
        if(Clips.ContainsKey(filename) && filename != null)
            Clips[filename].UnloadAudioData();
        else
        {
            if(GameState.GameStateBehaviour.Instance != null && GameState.GameStateBehaviour.Instance.ShowLog)
                Debug.LogWarning("No such audio file (" + filename + ")");
        }
    }

    /// <summary>
    /// Unlike the play methods, this logs its warnings regardless of ShowLog.
    /// </summary>
    public AudioClip GetClip(string filename)
    {
        if(filename == null)
        {
            Debug.LogWarning("cant play empty filename");
            return null;
        }

        if(Clips.ContainsKey(filename))
            return Clips[filename];
        else
        {
            Debug.LogWarning($"{filename} doesn't exist!");
            return null;
        }
    }

    /// <summary>
    /// SnapType values without a case leave the mixer unchanged.
    /// </summary>
    internal void SetSnapshot(SnapType snap, float time = 1)
    {
        switch(snap)
        {
            case SnapType.Echo:
                SnapEcho.TransitionTo(time);
                break;
            case SnapType.Muffled:
                SnapMuffled.TransitionTo(time);
                break;
            case SnapType.Videostore:
                SnapVideoStore.TransitionTo(time);
                break;
            case SnapType.Default:
                SnapDefault.TransitionTo(time);
                break;
        }
    }

    internal float SetGamePitch(float pitch)
    {
        Mixer.SetFloat("gamePitch", pitch);
        return pitch;
    }

    internal float SetMusicVolume(float v)
    {
        if(v > 1)
            v = 1f;
        // Maps linear 0..1 to decibels: 1 gives 0 dB, 0.5 gives -10 dB and 0.25 gives -15 dB; v at
        // or below 0 goes to -80, because the formula alone bottoms out at -20.
        var modifiedValue = (v * 20 - 20);
        if(v <= 0)
            modifiedValue = -80;

        _musicVolume = v;
        Mixer.SetFloat("musicVol", modifiedValue);
        return modifiedValue;
    }

    internal float SetSfxVolume(float v)
    {
        if(v > 1)
            v = 1f;
        var modifiedValue = (v * 20 - 20);
        if(v <= 0)
            modifiedValue = -80;
        Mixer.SetFloat("sfxVol", modifiedValue);
        // The UI bus follows the SFX setting and gets the same decibel value.
        Mixer.SetFloat("uiVol", modifiedValue);
        return modifiedValue;
    }
}
