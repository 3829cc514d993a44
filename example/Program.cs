// The host's part, as Unity plays it for the game: it builds the scenes that the game loads by name
// (MainScene holds the start-time behaviours, the game state and the map; LoadingScene the loading
// screen; UIWorkflow the UIManager with all its screens) from their root behaviours, with the short
// tables of scene data that the code names (which component a prefab carries, list sizes, animator
// states); gives StartGameBehaviour its GameConfig; runs the frames; hands typed commands in as input
// and prints what the screens show.
using System;
using System.Collections.Generic;
using System.Linq;
using Config;
using GameState;
using GameState.Levels;
using GameState.Notifications;
using GameState.Notifications.Styles;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static int Main()
    {
        Start();

        string line, last = null;
        while ((line = Console.ReadLine()) != null && !Application.HasQuit)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            last = line;
            try
            {
                Run(line.Split(' ', 2)[0], line.Contains(' ') ? line.Split(' ', 2)[1].Trim() : "");
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
        }
        // The screens at the end, unless the last command just showed them.
        if (!Application.HasQuit && last != "show") Show();
        return 0;
    }

    /// <summary>The start, as Unity's player does it: MainScene, with the loading screen over it.</summary>
    public static void Start()
    {
        Scenes.Define();
        SceneManager.LoadScene("MainScene");
        SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive);
        PlayerLoop.RunSeconds(3f);
    }

    public static void Run(string command, string arg)
    {
        switch (command)
        {
            case "frames": PlayerLoop.RunFrames(int.Parse(arg)); break;
            case "wait": PlayerLoop.RunSeconds(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
            case "click": Click(arg); break;
            case "action": Rewired.HostInput.Press(arg); break;
            case "swipe": Swipe(arg); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
            case "show": Show(); break;
            case "pause":
                PlayerLoop.SendApplicationMessage("OnApplicationPause", true);
                PlayerLoop.RunFrame();
                PlayerLoop.SendApplicationMessage("OnApplicationPause", false);
                break;
            case "quit": Application.Quit(); break;
            default: throw new ArgumentException("unknown command " + command);
        }
        if (command == "action" || command == "swipe" || command == "key" || command == "click") PlayerLoop.RunFrames(2);
    }

    /// <summary>A finger pressed at the middle of the screen, dragged a fifth of its height, and lifted.</summary>
    public static void Swipe(string direction)
    {
        var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
        var step = direction == "up" ? new Vector2(0, 1) : direction == "down" ? new Vector2(0, -1) : direction == "left" ? new Vector2(-1, 0) : new Vector2(1, 0);
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        PlayerLoop.RunFrame();
        Input.SetMousePosition(from + step * (Screen.height / 5f));
        PlayerLoop.RunFrame();
        Input.SetMouseButton(0, false);
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
    }

    /// <summary>
    /// Clicks, at the middle of the screen, the Nth (1 by default) active button, toggle or slider whose
    /// object path ends with the given path: press, release, click.
    /// </summary>
    public static void Click(string arg)
    {
        var parts = arg.Split(' ');
        int n;
        if (parts.Length < 2 || !int.TryParse(parts[parts.Length - 1], out n)) n = 1;
        else arg = arg.Substring(0, arg.LastIndexOf(' ')).Trim();
        var target = PlayerLoop.AllObjects.SelectMany(g => g.GetComponentsInChildren<Selectable>())
            .Where(b => (b is Button || b is Toggle || b is Slider) && ("/" + PathOf(b.transform)).EndsWith("/" + arg)).Skip(n - 1).FirstOrDefault();
        if (target == null) throw new ArgumentException("no active button, toggle or slider number " + n + " at " + arg);
        var pointer = new PointerEventData(EventSystem.current) { position = new Vector2(Screen.width / 2f, Screen.height / 2f) };
        foreach (var handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(pointer);
        foreach (var handler in target.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(pointer);
        foreach (var handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(pointer);
    }

    /// <summary>The open screens and popups, then the text of every active label.</summary>
    public static void Show()
    {
        var objects = PlayerLoop.AllObjects.ToList();
        Console.WriteLine("Open: " + string.Join(", ", objects.SelectMany(g => g.GetComponentsInChildren<UIPopup>())
            .Select(p => p.gameObject.name).Distinct()));
        foreach (var label in objects.SelectMany(g => g.GetComponentsInChildren<TMPro.TMP_Text>()))
        {
            if (!string.IsNullOrEmpty(label.text)) Console.WriteLine("  " + PathOf(label.transform) + ": " + label.text.Replace("\n", " / "));
        }
    }
}

public static class Scenes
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
        prefabs["_countdownMarkerPrefab"] = typeof(Image);
        prefabs["_lockedEpisodePrefab"] = typeof(UILockedEpisodePanel);
        prefabs["_unmaskButtonPrefab"] = typeof(UICharacterSelectUnmaskButton);
        prefabs["_gridItemPrefab"] = typeof(UILockedAlbumCoverGridDot);
        prefabs["Prefabs/Episodes"] = typeof(UIEpisodeAlbumCoverItem);
        prefabs["Prefabs/Weapons"] = typeof(MeshRenderer);
        prefabs["Cinematics/BonusKill"] = typeof(BonusKillCinematic);
        prefabs["Cinematics/LevelKill"] = typeof(UnityEngine.Playables.PlayableDirector);
        prefabs["Prefabs/GameEvents/rate_game"] = typeof(GameState.GameEvents.RateGameEventBehaviour);
        prefabs["Prefabs/GameEvents/tutorial_swipe_to_kill"] = typeof(GameState.GameEvents.Level1SwipeToKillTutorialBehaviour);
        prefabs["Prefabs/GameEvents/tutorial_killed_victim"] = typeof(GameState.GameEvents.Level1KilledVictimTutorialBehaviour);
        prefabs["Prefabs/GameEvents/tutorial_swipe_to_exit"] = typeof(GameState.GameEvents.Level1SwipeToExitTutorialBehaviour);
        prefabs["Cinematics/Intro"] = typeof(UnityEngine.Playables.PlayableDirector);
        prefabs["_comboBoxListItemPrefab"] = typeof(UISettingsComboBoxListItem);
        prefabs["_sliderListItemPrefab"] = typeof(UISettingsSliderListItem);
        prefabs["_toggleListItemPrefab"] = typeof(UISettingsToggleListItem);
        prefabs["_goreToggleListItemPrefab"] = typeof(UISettingsGoreToggleListItem);
        prefabs["_weaponSelectScrollViewScrollRectSnap._gridItemPrefab"] = typeof(UIWeaponSelectAlbumCoverGridDot);
        for (var i = 0; i < 3; i++) prefabs["_streakMarkRoots[" + i + "]._prefab"] = typeof(UIDailyDeathScreen_StreakMark);

        // The input's controller maps: gameplay actions in the Gameplay map, the screens' own actions in the
        // Menus map; confirming, cancelling and navigating are bound in both.
        foreach (var action in Enum.GetNames(typeof(InputManager.Action)).Where(a => a.StartsWith("Gameplay_") || a.Contains("Select_")))
            Rewired.HostInput.ActionCategories[action] = (action.StartsWith("Gameplay_") ? InputManager.ActionSet.Gameplay : InputManager.ActionSet.Menus).ToString();

        // The scene data that the code indexes: how many entries a list holds.
        SceneBuilder.Data<UIDebugPopup>(p => p._tabs = Many<UIDebugPopup.Tab>(3));
        SceneBuilder.Data<UIWeaponSelectPopup>(p => p._itemCountPerPage = 6);
        // The bonus screen's animator is on the screen itself, where its animation events land; the meter has its own.
        SceneBuilder.Data<UIBonusKillScreen>(s =>
        {
            s._animator = s.gameObject.AddComponent<Animator>();
            s._motherMessageGiveExtraBloodLustLocIds.Add("motherMessageGiveExtraBloodLustLocId");
            s._murderMarathonScoreLocIds.AddRange(new[] { 3, 8, 20 }.Select((score, i) => new UIBonusKillScreen.MurderMarathonScoreLocId { _locId = "ui_murder_marathon_score_" + (i + 1), _score = score }));
        });
        SceneBuilder.Data<UIBloodLustMeter>(m => m._animator = m.gameObject.AddComponent<Animator>());
        // The HUD shows the gear (its pause button), and the restart button for a while after a rewind.
        SceneBuilder.Data<UIHUDScreen>(h =>
        {
            h.showSettingsGear = true;
            h._secondsToShowRestart = 3f;
            h._motherHelpPopupConfigs.Add(new UIHUDScreen.MotherHelpPopupConfig
            {
                _minClicksForConfig = 0, _strugglesToTriggerHelp = 3, _consecutiveRewindsForStruggle = 3, _secondsIdleForStruggle = 30f
            });
        });
        SceneBuilder.Data<UIMotherMessagePopup>(m => m._killEmotes.Add(UIMotherMessagePopup.Emote.Excited));
        // A level row is its own toggle: the level select finds the row from the toggle that is on.
        SceneBuilder.Data<UILevelSelectListItem>(i => i._toggle = i.gameObject.AddComponent<Toggle>());
        // A save's card is its own button.
        SceneBuilder.Data<UICloudSyncCard>(c => c._button = c.gameObject.AddComponent<Button>());
        // A weapon's grid item is its own button: selecting the button selects the item.
        SceneBuilder.Data<UIWeaponSelectGridItem>(i => i._button = i.gameObject.AddComponent<Button>());
        // A volume row is its own slider, and hears the pointer's release on it.
        SceneBuilder.Data<UISettingsSliderListItem>(i =>
        {
            i._slider = i.gameObject.AddComponent<Slider>();
            i._sliderEventHandler = i.gameObject.AddComponent<UISettingsSliderEventHandler>();
            i._sliderEventHandler._slider = i._slider;
        });
        SceneBuilder.Data<NotificationSchedulerBehaviour>(n =>
        {
            n.AndroidStyle = ScriptableObject.CreateInstance<AndroidNotificationStyle>();
            n.iOSStyle = ScriptableObject.CreateInstance<iOSNotificationStyle>();
            n.NotificationTitle = "notification_title";
            n.DailyNotifications = new[] { new DailyNotification { MessageLocID = "notification_daily_death", Prerequisite = NotificationPrerequisite.None, Hour = 18, RepeatForDays = 7 } };
            n.ReminderNotifications = new[] { new ReminderNotification { MessageLocID = "notification_come_back", Prerequisite = NotificationPrerequisite.None, Hour = 18, AfterDays = 3 } };
            n.CalendarNotifications = new CalendarNotification[0];
        });

        // The rating prompt's texts.
        SceneBuilder.Data<GameState.GameEvents.RateGameEventBehaviour>(r =>
        {
            r.GoogleMessageText_LocID = "rate_message"; r.ConfirmText_BabelID = "rate_confirm"; r.DismissText_BabelID = "rate_dismiss";
            r.ReviewPopupTitle_BabelID = "rate_review_title"; r.ReviewPopupMessage_BabelID = "rate_review_message";
        });
        // The first level's tutorial dialogs, each keyed by its prefab's name; the hints come after ten idle seconds.
        SceneBuilder.Data<GameState.GameEvents.DialogGameEventBehaviour>(d =>
        {
            d.DialogText_BabelID = d.gameObject.name;
            d.DialogText_BabelID_Android = d.DialogText_BabelID_IOS = d.DialogText_BabelID_Steam = "";
            d.ConfirmText_BabelID = "tutorial_ok";
            d.Type = d.gameObject.name == "tutorial_swipe_to_kill" ? GameState.GameEvents.DialogGameEventBehaviour.DialogType.TutorialStart
                : d.gameObject.name == "tutorial_swipe_to_exit" ? GameState.GameEvents.DialogGameEventBehaviour.DialogType.TutorialComplete
                : GameState.GameEvents.DialogGameEventBehaviour.DialogType.Tutorial;
        });
        SceneBuilder.Data<GameState.GameEvents.RecurringGameEventBehaviour>(r => r.FrequencyInSeconds = 10f);
        // The timeline of the first episode's last level's opening: its caption, the gore choice, a subtitle, a jolt, then blood.
        SceneBuilder.Data<UnityEngine.Playables.PlayableDirector>(d =>
        {
            if (d.gameObject.name != "e1_l3") return;
            d.clips.AddRange(new[]
            {
                Clip(0f, 1.5f, new TimelineExtension.TriggerCutsceneIntroClip { _cutsceneIntroLocID1 = "intro_e1_l3_1", _cutsceneIntroLocID2 = "intro_e1_l3_2" }),
                Clip(1.5f, 0.1f, new TimelineExtension.TriggerGoreSelectClip()),
                Clip(1.6f, 1f, new TimelineExtension.TriggerSubtitleClip { _subtitleLocID1 = "intro_e1_l3_subtitle_1", _subtitleLocID2 = "intro_e1_l3_subtitle_2" }),
                Clip(2f, 0.1f, new TimelineExtension.TriggerHapticClip()),
                Clip(2.6f, 0.1f, new TimelineExtension.TriggerBloodTransitionClip())
            });
        });
        SceneBuilder.Empty<UICharacterSelectAlbumCoverItem>("_scrollRectSnap");
        SceneBuilder.Empty<UIManager>("_titleScreen");
        SceneBuilder.Empty<UIManager>("_settingsPopup");
        SceneBuilder.Empty<UIManager>("_motherMessageSkipLevelControllerPopup");
        SceneBuilder.Data<UITitleScreen>(s => s.showSettingsGear = true);
        SceneBuilder.Data<UIEpisodeSelectScreen>(s => Frontend(s, true));
        SceneBuilder.Data<UILevelSelectScreen>(s => Frontend(s, false));
        SceneBuilder.Data<UICharacterSelectScreen>(s => Frontend(s, true));
        SceneBuilder.Data<UIDailyDeathScreen>(s =>
        {
            Frontend(s, false);
            s._animator = s.gameObject.AddComponent<Animator>();
            s._streakMarkRoots.AddRange(Many<UIDailyDeathScreen.StreakRoot>(3));
        });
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
            new AnimatorTable.State("SnapOut") { Trigger = "animParam_TriggerSnapOut", Next = "Idle" },
            new AnimatorTable.State("HelpPromptHidden") { Layer = 1 },
            new AnimatorTable.State("HelpPromptRevealed") { Layer = 1, Trigger = "RevealHelpPrompt" },
            new AnimatorTable.State("HelpPromptDismissed") { Layer = 1, Trigger = "DismissHelpPrompt", Next = "HelpPromptHidden" });
        AnimatorTable.Define("_deathMarkerPrefab/_animator",
            new AnimatorTable.State("Show", 1.5f) { Next = "Idle" },
            new AnimatorTable.State("Idle"));
        // The credits' animator sits on the popup's own object, which its animation events call.
        SceneBuilder.Data<UICreditsPopup>(c => c._animator = c.gameObject.AddComponent<Animator>());
        AnimatorTable.Define("_creditsPopup",
            new AnimatorTable.State("Credits", 10f) { Next = "Complete", Events = { new AnimatorTable.Event(1f, "OnCreditsFadeoutTriggered") } },
            new AnimatorTable.State("Complete"),
            new AnimatorTable.State("Shown") { Layer = 1 },
            new AnimatorTable.State("FadeOut_Complete", 0.5f) { Layer = 1, Trigger = "FadeOut", Events = { new AnimatorTable.Event(0f, "OnCreditsFadeoutTriggered") } });
        AnimatorTable.Define("_bonusScreen",
            new AnimatorTable.State("Idle"),
            new AnimatorTable.State("ShowBloodLust") { Trigger = "animTrigger_ShowBloodLust", Next = "Idle", Behaviours = { new AnimState_FillBloodLustAddValueNow() } },
            new AnimatorTable.State("ShowBloodLust_NoFadeIn") { Trigger = "animTrigger_ShowBloodLust_NoFadeIn", Next = "Idle", Behaviours = { new AnimState_FillBloodLustAddValueNow() } },
            new AnimatorTable.State("ShowRewardReveal") { Trigger = "animTrigger_ShowRewardReveal", Next = "Idle", Events = { new AnimatorTable.Event(0.5f, "AnimEvent_ShowRewardReveal") } });
        AnimatorTable.Define("_dailyDeathScreen",
            new AnimatorTable.State("Idle"),
            new AnimatorTable.State("RewardReveal") { Next = "Idle", Events = { new AnimatorTable.Event(0.5f, "AnimEvent_TriggerCrateDrop") } });
        // An episode's and a killer's cover: their animator sits on the cover, where its clips' events call it.
        var coverController = new RuntimeAnimatorController { name = "AlbumCover" };
        SceneBuilder.Data<UIEpisodeAlbumCoverItem>(c => (c._animator = c.gameObject.AddComponent<Animator>()).runtimeAnimatorController = coverController);
        SceneBuilder.Data<UICharacterSelectAlbumCoverItem>(c => (c._screenAnimator = c.gameObject.AddComponent<Animator>()).runtimeAnimatorController = coverController);
        AnimatorTable.Define("AlbumCover",
            new AnimatorTable.State("Locked"),
            new AnimatorTable.State("Unlocking", 1f) { Events = { new AnimatorTable.Event(0f, "AnimEvent_PlayUnlockingSound"), new AnimatorTable.Event(1f, "OnUnlockingStateDone") } },
            new AnimatorTable.State("Unlocked"),
            new AnimatorTable.State("Completing", 1f) { Next = "Unlocked", Events = { new AnimatorTable.Event(0f, "AnimEvent_PlayCompletingSound"), new AnimatorTable.Event(1f, "OnCompletingStateDone") } });
        AnimatorTable.Define("_prefab/_animator",
            new AnimatorTable.State("Initial"),
            new AnimatorTable.State("ToComplete") { Next = "Complete" },
            new AnimatorTable.State("Complete"));

        SceneManager.Define("MainScene", () =>
        {
            var runner = SceneBuilder.Create<f13LevelRunnerBehaviour>("LevelRunner");
            SceneBuilder.Create<StartGameBehaviour>("StartGame", s => s.GameConfig = Resources.Load<GameConfig>("GameConfig"));
            SceneBuilder.Create<GameStateBehaviour>("GameState", g =>
            {
                g.GameLevelRunner = runner;
                g.UseEpisodeBundleStore = true; // the paywall is the store popup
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
            UnityEngine.Object.DestroyImmediate(ui._levelSelectScreen._episodeScrollRectSnap.gameObject);
            UnityEngine.Object.DestroyImmediate(ui._characterSelectScreen._episodeScrollRectSnap.gameObject);
            ui._levelSelectScreen._episodeScrollRectSnap = episodes;
            ui._characterSelectScreen._episodeScrollRectSnap = episodes;
            // Mother's help answers her head: it sits on her message popup's object, and shows with it.
            var help = ui._motherMessageSkipLevelControllerPopup = SceneBuilder.Add<UIMotherMessageSkipLevelController>(ui._motherMessagePopup.gameObject);
            // Her choices sit on her hint card, which she shows only when she offers them.
            foreach (var choice in new[] { help._cancelButton, help._skipLevelButton, help._getHintButton, help._getSolutionButton })
                choice.transform.SetParent(help._hintCardRoot.transform);
        });
    }

    /// <summary>A frontend screen shows the back arrow, the background and the play button, and maybe the body count.</summary>
    static void Frontend(UIScreen screen, bool bodyCount)
    {
        screen.showFrontendBackArrow = screen.showFrontendBackground = screen.showFrontendPlayButton = true;
        screen.showBodyCount = bodyCount;
    }

    static UnityEngine.Timeline.TimelineClip Clip(float start, float duration, UnityEngine.Object asset)
    {
        return new UnityEngine.Timeline.TimelineClip { start = start, duration = duration, asset = asset };
    }

    static List<T> Many<T>(int count) where T : new()
    {
        return Enumerable.Range(0, count).Select(i => new T()).ToList();
    }
}
