// The scenes that the game loads by name, built from their root behaviours as Unity would load them:
// MainScene holds the start-time behaviours, the game state and the map; LoadingScene the loading
// screen; UIWorkflow the UIManager with all its screens. Also the host's short tables: which component
// a prefab carries, and the animator states that the flows wait on.
using System.Collections.Generic;
using System.Linq;
using Config;
using GameState;
using GameState.Levels;
using GameState.Notifications;
using GameState.Notifications.Styles;
using GameState.Persistence;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Scenes
{
    public static void Define()
    {
        var prefabs = SceneBuilder.PrefabComponents;
        prefabs["_settingsPopupHandHeldPrefab"] = typeof(UISettingsPopup);
        prefabs["_settingsPopupSteamPrefab"] = typeof(UISettingsPopup);
        prefabs["_titleScreenHandHeldPrefab"] = typeof(UITitleScreen);
        prefabs["_titleScreenSteamPrefab"] = typeof(UITitleScreenSteam);
        prefabs["_weaponSelectAlbumCoverItemPrefab"] = typeof(UIWeaponSelectAlbumCoverItem);
        prefabs["_weaponGridItemPrefab"] = typeof(UIWeaponSelectGridItem);
        prefabs["_weaponSelectTradeItemPrefab"] = typeof(UIWeaponSelectTradeItem);
        prefabs["_bloodLustMeterPrefab"] = typeof(UIBloodLustMeter);
        prefabs["_levelSelectListItemPrefab"] = typeof(UILevelSelectListItem);
        prefabs["_scrollViewItemPrefab"] = typeof(UICharacterSelectAlbumCoverItem);
        prefabs["_cloudSyncCardPrefab"] = typeof(UICloudSyncCard);
        prefabs["_deathMarkerPrefab"] = typeof(UIDeathMarker);
        prefabs["_lockedEpisodePrefab"] = typeof(UILockedEpisodePanel);
        prefabs["_unmaskButtonPrefab"] = typeof(UICharacterSelectUnmaskButton);
        prefabs["_gridItemPrefab"] = typeof(UILockedAlbumCoverGridDot);
        prefabs["Prefabs/Episodes"] = typeof(UIEpisodeAlbumCoverItem);
        prefabs["Prefabs/Weapons"] = typeof(MeshRenderer);
        prefabs["Cinematics/BonusKill"] = typeof(BonusKillCinematic);
        prefabs["Cinematics/LevelKill"] = typeof(UnityEngine.Playables.PlayableDirector);
        prefabs["_comboBoxListItemPrefab"] = typeof(UISettingsComboBoxListItem);
        prefabs["_sliderListItemPrefab"] = typeof(UISettingsSliderListItem);
        prefabs["_toggleListItemPrefab"] = typeof(UISettingsToggleListItem);
        prefabs["_goreToggleListItemPrefab"] = typeof(UISettingsGoreToggleListItem);
        prefabs["_weaponSelectScrollViewScrollRectSnap._gridItemPrefab"] = typeof(UIWeaponSelectAlbumCoverGridDot);

        // The scene data that the code indexes: how many entries a list holds.
        SceneBuilder.Data<UIDebugPopup>(p => p._tabs = Many<UIDebugPopup.Tab>(3));
        SceneBuilder.Data<UIWeaponSelectPopup>(p => p._itemCountPerPage = 6);
        SceneBuilder.Data<UIHUDScreen>(h => h._motherHelpPopupConfigs.Add(new UIHUDScreen.MotherHelpPopupConfig
        {
            _minClicksForConfig = 0, _strugglesToTriggerHelp = 3, _consecutiveRewindsForStruggle = 3, _secondsIdleForStruggle = 30f
        }));
        SceneBuilder.Data<UIMotherMessagePopup>(m => m._killEmotes.Add(UIMotherMessagePopup.Emote.Excited));
        SceneBuilder.Data<NotificationSchedulerBehaviour>(n =>
        {
            n.AndroidStyle = ScriptableObject.CreateInstance<AndroidNotificationStyle>();
            n.iOSStyle = ScriptableObject.CreateInstance<iOSNotificationStyle>();
            n.NotificationTitle = "notification_title";
            n.DailyNotifications = new[] { new DailyNotification { MessageLocID = "notification_daily_death", Prerequisite = NotificationPrerequisite.None, Hour = 18, RepeatForDays = 7 } };
            n.ReminderNotifications = new[] { new ReminderNotification { MessageLocID = "notification_come_back", Prerequisite = NotificationPrerequisite.None, Hour = 18, AfterDays = 3 } };
            n.CalendarNotifications = new CalendarNotification[0];
        });

        SceneBuilder.Empty<UICharacterSelectAlbumCoverItem>("_scrollRectSnap");
        SceneBuilder.Empty<UIManager>("_titleScreen");
        SceneBuilder.Empty<UIManager>("_settingsPopup");
        SceneBuilder.Data<UITitleScreen>(s => s.showSettingsGear = true);
        SceneBuilder.Data<UIEpisodeSelectScreen>(s => Frontend(s, true));
        SceneBuilder.Data<UILevelSelectScreen>(s => Frontend(s, false));
        SceneBuilder.Data<UICharacterSelectScreen>(s => Frontend(s, true));
        SceneBuilder.Data<UIDailyDeathScreen>(s => Frontend(s, false));
        SceneBuilder.Data<UIMurderMarathonScreen>(s => Frontend(s, false));

        // The animator states that the flows wait on: what the controllers hold, as far as the code names it.
        AnimatorTable.Define("_titleScreenHandHeldPrefab/_animator",
            new AnimatorTable.State("Idle") { Behaviours = { new AnimState_TitleScreenIdle() } },
            new AnimatorTable.State("TweenInFromBoot", 1f) { Next = "Idle" },
            new AnimatorTable.State("TweenIn", 0.5f) { Next = "Idle" },
            new AnimatorTable.State("TweenOut", 0.5f) { Next = "Idle" },
            new AnimatorTable.State("EyesGlow", 0.5f) { Next = "Idle" });
        AnimatorTable.Define("_motherMessagePopup/_animator_Popup",
            new AnimatorTable.State("Idle"),
            new AnimatorTable.State("RevealMessage") { Trigger = "animParam_RevealMessage", Next = "Revealed_Idle", Behaviours = { new AnimState_MotherMessageReveal() } },
            new AnimatorTable.State("Revealed_Idle"),
            new AnimatorTable.State("DismissMessage") { Trigger = "animParam_DismissMessage", Next = "Idle", Behaviours = { new AnimState_MotherMessageDismissComplete() } },
            new AnimatorTable.State("TweenIn") { Trigger = "animParam_TriggerTweenIn", Next = "Idle" },
            new AnimatorTable.State("TweenOut") { Trigger = "animParam_TriggerTweenOut", Next = "Idle" },
            new AnimatorTable.State("SnapOut") { Trigger = "animParam_TriggerSnapOut", Next = "Idle" });
        AnimatorTable.Define("_creditsPopup/_animator",
            new AnimatorTable.State("Credits", 10f) { Next = "Complete" },
            new AnimatorTable.State("Complete"),
            new AnimatorTable.State("Shown") { Layer = 1 },
            new AnimatorTable.State("FadeOut_Complete", 0.5f) { Layer = 1, Trigger = "FadeOut", Events = { new AnimatorTable.Event(0f, "OnCreditsFadeoutTriggered") } });

        SceneManager.Define("MainScene", () =>
        {
            var runner = SceneBuilder.Create<f13LevelRunnerBehaviour>("LevelRunner");
            SceneBuilder.Create<StartGameBehaviour>("StartGame", s => s.GameConfig = Resources.Load<GameConfig>("GameConfig"));
            SceneBuilder.Create<GameStateBehaviour>("GameState", g =>
            {
                g.GameLevelRunner = runner;
                g._debugSettingsBundle = Resources.Load<GameState.GameSettings.DebugSettingsBundle>("DebugSettings");
            });
            SceneBuilder.Create<AdManager>("AdManager");
            SceneBuilder.Create<AudioManagerBehaviour>("AudioManager");
            SceneBuilder.Create<AnalyticsClient.UnityRemoteSettingsBehaviour>("RemoteSettings");
            SceneBuilder.Create<CameraManager>("CameraManager");
            SceneBuilder.Create<FpsThrottleBehaviour>("FpsThrottle");
            SceneBuilder.Create<CinematicManager>("CinematicManager");
            SceneBuilder.Create<MapBehaviour>("Map");
            SceneBuilder.Create<SolutionPlayerBehaviour>("SolutionPlayer");
            SceneBuilder.Create<RewindBehaviour>("Rewind");
            SceneBuilder.Create<UICloudSyncPopup>("_cloudSyncPopup");
        });
        SceneManager.Define("LoadingScene", () => SceneBuilder.Create<LoadingScreenBehaviour>("LoadingScreen"));
        SceneManager.Define("UIWorkflow", () =>
        {
            SceneBuilder.Create<UnityEngine.EventSystems.EventSystem>("EventSystem");
            var ui = SceneBuilder.Create<UIManager>("UIManager");
            // The level and character select screens show the episode select's carousel.
            var episodes = ui._episodeSelectScreen._episodeSelectScrollViewScrollRectSnap;
            Object.DestroyImmediate(ui._levelSelectScreen._episodeScrollRectSnap.gameObject);
            Object.DestroyImmediate(ui._characterSelectScreen._episodeScrollRectSnap.gameObject);
            ui._levelSelectScreen._episodeScrollRectSnap = episodes;
            ui._characterSelectScreen._episodeScrollRectSnap = episodes;
        });
    }

    /// <summary>A frontend screen shows the back arrow, the background and the play button, and maybe the body count.</summary>
    static void Frontend(UIScreen screen, bool bodyCount)
    {
        screen.showFrontendBackArrow = screen.showFrontendBackground = screen.showFrontendPlayButton = true;
        screen.showBodyCount = bodyCount;
    }

    static List<T> Many<T>(int count) where T : new()
    {
        return Enumerable.Range(0, count).Select(i => new T()).ToList();
    }
}
