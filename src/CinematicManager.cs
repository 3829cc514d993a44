using System;
using GameState.UIModels;
using GameState.Weapons;
using UnityEngine;
using UnityEngine.Playables;
using Victims;

/// <summary>
/// Plays one cinematic at a time: a copy of its prefab, with the victim and the weapon put in,
/// its timeline played under the cinematic overlay. When the timeline stops, or the player skips,
/// the copy goes and the caller's callback runs.
/// </summary>
public class CinematicManager : MonoBehaviour
{
    public static CinematicManager _instance;

    private GameObject _cinematic;
    private PlayableDirector _director;
    private Action _afterCinematic;

    public bool IsPlayingCinematic
    {
        get { return _cinematic != null; }
    }

    private void Awake()
    {
        _instance = this;
    }

    public bool IsCutsceneRunning()
    {
        return IsPlayingCinematic;
    }

    /// <summary>
    /// A post cinematic ends the episode, so it cannot be skipped.
    /// </summary>
    public void PlayCinematic(GameObject cinematicPrefab, Action afterCinematic, VictimDesign victimDesign, WeaponUIModel currentWeapon, bool isPostCinematic)
    {
        _afterCinematic = afterCinematic;
        _cinematic = Instantiate(cinematicPrefab, transform);
        if (victimDesign != null)
        {
            new VictimBuilder().BuildFromDesign(victimDesign).transform.SetParent(_cinematic.transform, false);
        }
        Instantiate(((f13WeaponAssets)currentWeapon.WeaponAssets).Prefab, _cinematic.transform);
        UIManager._instance.ShowCinematicOverlay(!isPostCinematic);

        // A cinematic without a timeline has nothing to play and ends at once.
        _director = _cinematic.GetComponentInChildren<PlayableDirector>();
        if (_director == null)
        {
            EndCinematic();
            return;
        }
        _director.stopped += OnDirectorStopped;
        _director.Play();
    }

    public void SkipCinematic()
    {
        if (_director != null)
        {
            _director.Stop();
        }
    }

    private void OnDirectorStopped(PlayableDirector director)
    {
        EndCinematic();
    }

    private void EndCinematic()
    {
        Destroy(_cinematic);
        _cinematic = null;
        _director = null;
        UIManager._instance.HideCinematicOverlay();
        Action afterCinematic = _afterCinematic;
        _afterCinematic = null;
        afterCinematic();
    }
}
