/*
 * Acts as the scene-level root of the game: one MonoBehaviour owns the live GameModel, the level
 * runner, the UI model, analytics and the social liaison, and exposes them through IGameState and
 * IDevelopment via static fields. Start claims those static slots, loads settings and starts a
 * coroutine that waits for StartGameBehaviour to be ready. Init then builds the model (a new game,
 * then the persisted state unless disabled) and wires analytics, ads and achievements; the
 * UIWorkflow scene loads and notifications are scheduled only after that. Saving, cloud sync and
 * reset go through PersistenceManager events or a fresh SaveGameMechanics built for a given model,
 * and the development members change that same model directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AnalyticsClient;
using Config;
using GameState.Achievements;
using GameState.CloudServices;
using GameState.Connect;
using GameState.Connect.Achievements;
using GameState.GameSettings;
using GameState.Interfaces;
using GameState.Levels;
using GameState.Mocks;
using GameState.Models;
using GameState.Models.CurrentDate;
using GameState.Models.Products;
using GameState.Notifications;
using GameState.Persistence;
using GameState.Persistence.Compressors;
using GameState.Persistence.Models;
using GameState.UIModels;
using Purchasing;
using UnityEngine.SceneManagement;
using Victims;
using UnityEngine;
using UnityEngine.Analytics;


namespace GameState
	{
		/// <summary>
		/// Only one instance survives: Start destroys any later copy whose Instance slot is already
		/// taken, so both static fields always point at the first object started.
		/// </summary>
		public class GameStateBehaviour : MonoBehaviour, IDevelopment, IGameState
			{
				/// <summary>
				/// Set in Start and never cleared, so it stays null until the first Start runs and
				/// any caller before that must wait.
				/// </summary>
				public static IGameState Instance;
				/// <summary>
				/// Holds the same object as Instance, seen through IDevelopment; EnterCode and
				/// FillStreak call through it rather than through this.
				/// </summary>
				public static IDevelopment DevelopmentUseOnlyMuthafuckas;
				/// <summary>
				/// Inspector switch read during Init and EnterCode; the unlock and complete flags
				/// below only take effect when this is on and persisted state is applied.
				/// </summary>
				public bool DevelopmentMode = false;

				/// <summary>
				/// When both this and CompleteEpisodeToLvl12 are set, this one wins because they
				/// are checked with else-if.
				/// </summary>
				public bool CompleteEverything = false;
				public bool CompleteEpisodeToLvl12 = false;

				/// <summary>
				/// Number of leading episodes passed to CompleteEpisodeToLvl12; it must be at least
				/// 1 and no more than the episode count, or building the level list fails.
				/// </summary>
				public int EpisodeToComplete = 1;

				public bool ResetAchievements = false;
				/// <summary>
				/// Skips InitApplyPersistedGameState, so the fresh model from NewGame is used as it
				/// is and the development unlocks are not applied either.
				/// </summary>
				public bool AlwaysStartNewGame = false;
				/// <summary>
				/// Forces InitSettings to write the default bundle back even when loading saved
				/// settings succeeded; it has no effect when StartGameBehaviour already holds
				/// settings.
				/// </summary>
				public bool AlwaysUseDefaultSettings = false;
				public bool UseMockDate = false;
				public bool UseMockPurchaser = false;
				public bool UseMockAchievements = false;
				public bool DisableUIWorkFlow = false;
				public bool UseEpisodeBundleStore = false;

				[Space (20f)]
				public NotificationSchedulerBehaviour NotificationScheduler;

				[Space (20f)]
				public Purchasing.Steam.SteamIAPPurchaserBehaviour
					SteamPurchaser;

				[Space (10f)]
				public UnityCloudBuildManifestBehaviour UnityCloudBuildManifest;

				[Space (10f)]
				public LevelRunnerBase GameLevelRunner;

				[Space (10f)]
				public bool UseMock;
				public GameStateMockBase MockGameState;
				public LevelRunnerBase MockLevelRunner;

				protected GameModel _gameModel;

				protected SaveGameMechanics _saveGameMechanics;

				public ICompressor SaveGameCompressor { get; protected set; }

				public GameUIModel UIGameModel { get; protected set; }

				public ILevelRunner LevelRunner { get; protected set; }

				public bool MobileUI
				{
					get { return false; }
				}

				public bool ShowLog
				{
					get { return false; }
				}

				public ISocial SocialLiaison { get; protected set; }

				public NotificationSchedulerBehaviour Notifications { get; protected set; }

				/// <summary>
				/// This and ShowFPS read the debug bundle directly, so they need
				/// _debugSettingsBundle assigned in the inspector before they are asked.
				/// </summary>
				bool IGameState.DisablePurchaseInterfaces => _debugSettingsBundle.PurchasingDisabledOn.Value;

				bool IGameState.ShowFPS => _debugSettingsBundle.ShowFPSOn.Value;

				FinalKillConfig IGameState.FinalKillConfig => _gameModel.FinalKillConfig;

				bool IGameState.DevelopmentMode => DevelopmentMode;

				public AppRatingChoice AppRatingChoice => _gameModel.AppRatingChoice;

				/// <summary>
				/// Checked live on every read and logged each time; it is true only when
				/// reachability is verified and a Google Play connection exists and reports
				/// connected.
				/// </summary>
				public bool IsCloudAvailable
				{
					get
						{
							var result = false;

							var verifiedInternetAvail = InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified;
							if (verifiedInternetAvail == false)
								{
									Debug.Log ("Internet not available, cloud not available");
								}

							// The singleton HasInstance check comes before Instance so that
							// reading the property does not depend on a connection object already
							// existing.
							result = verifiedInternetAvail &&
								SA.Common.Pattern.Singleton<GooglePlayConnection>.HasInstance &&
								SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected;

							Debug.Log ("IsCloudAvailable: " + result);

							return result;
						}
				}

				public SettingsBundle Settings { get; protected set; }

				public DebugSettingsBundle DebugSettings
				{
					get { return _debugSettingsBundle; }
				}

				public AnalyticsClient.AnalyticsClientManager Analytics { get; protected set; }

				public UnityCloudBuildManifestInfo UnityCloudBuildManifestInfo { get { return UnityCloudBuildManifest.ManifestInfo; } }

				/// <summary>
				/// Single throws when no episode, or more than one, has the given ID, so callers
				/// must pass a known episode ID.
				/// </summary>
				public VictimDesign GetVictimDesign (string episodeID, int? victimID = null)
					{
						var episode = _gameModel.AllEpisodes.Single (e => e.ID == episodeID);

						var victimPicker = new VictimPicker ();
						return victimPicker.PickVictimDesign (episode.RandomVictims, episode.SpecialVictims, victimID);
					}

				public VictimDesign GetDailyVictimDesign (int? victimID = null)
					{
						var victimPicker = new VictimPicker ();
						return victimPicker.PickVictimDesign (_gameModel.Daily.RandomVictims, _gameModel.Daily.SpecialVictims, victimID);
					}

				/// <summary>
				/// Replaces the live model outright; the SaveGameMechanics kept in
				/// _saveGameMechanics is built with its flag set to true, unlike the short-lived
				/// ones used by SaveLocally and SaveCloud.
				/// </summary>
				public void NewGame (bool forceMockPurchaser = false)
					{
						IPurchaser purchaser;

						// The mock purchaser is taken from a MockPurchaserBehaviour on this
						// GameObject, so that component must exist when the inspector flag or the
						// argument asks for it.
						if (UseMockPurchaser || forceMockPurchaser)
							{
								purchaser = new MockPurchaser {MockBehaviour = gameObject.GetComponent<MockPurchaserBehaviour>()};
							}
						else
							{
								purchaser = new UnityIAPPurchaser();
							}
		
						_gameModel = new GameModel (StartGameBehaviour.Instance.GameConfig, purchaser);
						_gameModel.NewGame();

						_saveGameMechanics = new SaveGameMechanics (_gameModel, true);
					}

				/// <summary>
				/// StartLoad reports back through the Loaded event, so the handler is attached
				/// before the load starts in case Loaded is raised during the call.
				/// </summary>
				public void EnableCloudSync()
					{
						StartGameBehaviour.Instance.PersistenceManager.Loaded += PersistenceManager_Loaded;
						StartGameBehaviour.Instance.PersistenceManager.StartLoad (true, true);
					}

				private void PersistenceManager_Loaded(object sender, LoadedDataEventArgs e)
					{
						// Detaching first makes the handler run once per EnableCloudSync; a second
						// Loaded event would not apply state again.
						StartGameBehaviour.Instance.PersistenceManager.Loaded -= PersistenceManager_Loaded;
						// A state that fails to apply is backed up and logged instead of thrown,
						// so the model keeps whatever it held before and the save step below still
						// runs.
						try
							{
								_gameModel.ApplyPersistedGameState (e.SavedGame.SavedState);
							}
						catch (Exception ex)
							{
								StartGameBehaviour.Instance.PersistenceManager.BackupSaveFileLocally();
								Debug.Log ("Error applying game state: " + ex.Message);
								Debug.Log ("Stack Trace: " + ex.StackTrace);
							}

						// With cloud sync on, the merged model is written back to where the loaded
						// copy came from: a cloud source is saved to the cloud, any other source
						// is saved locally.
						if (StartGameBehaviour.Instance.Settings.CloudSyncOn.Value)
							{
								if (e.SavedGame.Source == SaveGameSource.Cloud)
									{
										SaveCloud (_gameModel);
									}
								else
									{
										SaveLocally (_gameModel);
									}
							}

						// A paused level is left after new state is applied, since the level in
						// progress may no longer match the model.
						if (LevelRunner.State == LevelState.Paused)
							{
								LevelRunner.Leave();
							}
					}

				public void ResetProgress()
					{
						//hold on to purchases, unlocked weapons and such
						var unlockedWeapons = _gameModel.AllWeapons.Where (w => w.Locked == false)
							.ToDictionary (w => w.ID, w => w.Quantity);

						// Episodes and characters are kept by ID only, so RestoreProgress on the
						// fresh model must find the same IDs in the current GameConfig.
						var purchasedEpisodes = _gameModel.AllEpisodes.Where (e => e.IsPurchased).Select (e => e.ID).ToArray();
						var purchasedCharacters = _gameModel.AllCharacters.Where (c => c.IsPurchased).Select (c => c.ID).ToArray();

						// The reset copy uses a MockPurchaser and is only written to storage; the
						// live _gameModel is not replaced here but refreshed when
						// PersistenceManager_LoadAfterReset reloads the saved file.
						var resetGameModel = new GameModel (StartGameBehaviour.Instance.GameConfig, new MockPurchaser ());
						resetGameModel.NewGame();
						resetGameModel.RestoreProgress (unlockedWeapons, purchasedEpisodes, purchasedCharacters);

						// The first level and default character of the default series's first
						// episode are chosen before saving, so the reloaded state starts there.
						resetGameModel.SetPlayingLevel (resetGameModel.DefaultSeries.Episodes[0].Levels[0]);
						resetGameModel.ChangeCurrentCharacter (resetGameModel.DefaultSeries.Episodes[0].DefaultCharacter);

						SaveLocally (resetGameModel);

						// The UI selection is set from the reset copy's character ID, matched
						// against the UI model built on the live model; First throws if that ID is
						// missing from the UI list.
						UIGameModel.SelectedCharacter = UIGameModel.Characters.First (c => c.ID == resetGameModel.CurrentCharacter.ID);
						if (LevelRunner.State == LevelState.Paused)
							{
								LevelRunner.Leave();
							}
						// Saving comes before StartLoad so the load reads the file just written;
						// the handler then applies it and returns to the frontend.
						StartGameBehaviour.Instance.PersistenceManager.Loaded += PersistenceManager_LoadAfterReset;
						StartGameBehaviour.Instance.PersistenceManager.StartLoad (false, false);
					}

				/// <summary>
				/// Same once-only pattern as PersistenceManager_Loaded, but it always returns to
				/// the frontend afterwards, even when applying the state failed.
				/// </summary>
				private void PersistenceManager_LoadAfterReset(object sender, LoadedDataEventArgs e)
					{
						StartGameBehaviour.Instance.PersistenceManager.Loaded -= PersistenceManager_LoadAfterReset;
						try
							{
								_gameModel.ApplyPersistedGameState (e.SavedGame.SavedState);
							}
						catch (Exception ex)
							{
								StartGameBehaviour.Instance.PersistenceManager.BackupSaveFileLocally();
								Debug.Log ("Error applying game state: " + ex.Message);
								Debug.Log ("Stack Trace: " + ex.StackTrace);
							}

						UIManager._instance.ReturnToFrontend();
					}

				/// <summary>
				/// Returns true only for an eight-digit code in development mode; "timeflies"
				/// advances the mock date by one day yet still returns false, and outside
				/// development mode every code returns false.
				/// </summary>
				public bool EnterCode (string code)
					{
						if (DevelopmentMode)
							{
								var isDigit = code.Length == 8 && code.All (Char.IsDigit);
								if (isDigit)
									{
										// The digits split as four for year, two for month, two
										// for day: code 12345678 gives year 1234, month 56, day
										// 78, and MockDate receives those values as they are.
										DevelopmentUseOnlyMuthafuckas.SetDay (int.Parse (code.Substring (0, 4)), int.Parse (code.Substring (4, 2)),
											int.Parse (code.Substring (6, 2)));
										return true;
									}
								if (code == "timeflies")
									{
										DevelopmentUseOnlyMuthafuckas.AddDay();
									}
							}

						return false;
					}

				/// <summary>
				/// The inputs are checked here, outside the coroutine, so a bad argument throws at
				/// the call instead of when the coroutine first runs.
				/// </summary>
				public void RunCallbackMethodWithTimeout (Action<Action<bool>> method, Action<bool> callback, Action timeoutCallback,
					float timeoutSeconds)
					{
						if (method == null) throw new ArgumentNullException ("Timeout method to run is null");
						if (callback == null) throw new ArgumentNullException ("Time up callback is null");
						if (timeoutCallback == null) throw new ArgumentNullException ("Time up callback is null");
						if (timeoutSeconds <= 0) throw new ArgumentOutOfRangeException ("Timeout seconds must be greater than 0");
						StartCoroutine (RunTimeout (method, callback, timeoutCallback, timeoutSeconds));
					}

				/// <summary>
				/// If method calls back straight away, callbackExecuted is already true and the
				/// loop never runs; a callback that arrives after the timeout is dropped by the
				/// wrapper, so exactly one of callback or timeoutCallback runs unless method never
				/// calls back and the object stops first.
				/// </summary>
				private IEnumerator RunTimeout (Action<Action<bool>> method, Action<bool> callback, Action timeoutCallback,
					float timeoutSeconds)
					{
						bool timedOut = false;
						bool callbackExecuted = false;
						float elapsedTime = 0f;

						Action<bool> callbackWrapper = r =>
						{
							if (!timedOut)
								{
									callbackExecuted = true;
									callback (r);
								}
						};

						method (callbackWrapper);

						while (!timedOut && !callbackExecuted)
							{
								// Unscaled time is used so the timeout keeps counting while
								// Time.timeScale is zero; with a 2 second limit the loop ends on
								// the first frame where the summed frame times pass 2.
								elapsedTime += Time.unscaledDeltaTime;
								timedOut = elapsedTime > timeoutSeconds;
								yield return null;
							}

						if (timedOut && !callbackExecuted) timeoutCallback();
					}

				/// <summary>
				/// Like InitApplyPersistedGameState but without rethrowing: it returns true
				/// whenever a loaded state existed, even if applying it failed and the file was
				/// backed up.
				/// </summary>
				private bool TryRestoreGameState()
					{
						if (StartGameBehaviour.Instance.LoadedGameState == null)
							{
								return false;
							}

						try
							{
								_gameModel.ApplyPersistedGameState (StartGameBehaviour.Instance.LoadedGameState);
							}
						catch (Exception ex)
							{
								StartGameBehaviour.Instance.PersistenceManager.BackupSaveFileLocally();
								Debug.Log ("Error applying game state: " + ex.Message);
								Debug.Log ("Stack Trace: " + ex.StackTrace);
							}

						return true;
					}

				/// <summary>
				/// Order matters: the model must exist before InitSocialLiasion, which throws
				/// otherwise, and before GameUIModel and LevelRunner.Setup use it; _initCompleted
				/// is set last so pause and quit saves are skipped until everything is built.
				/// </summary>
				private void Init()
					{
						InitAppsFlyer();

						Analytics = new AnalyticsClientManager();

						Analytics.AddClient (new UnityAnalyticsClient());
						Analytics.AddClient (new AppsFlyerAnalyticsClient());

						UnityRemoteSettingsBehaviour.Instance.Initialize();

						AdManager.Instance.Initialize();
						int playerGroup = Analytics.AssignPlayerGroup();
						// Groups alternate by parity of group minus one: group 1 gives 0 and A,
						// group 2 gives 1 and B, group 3 gives A; group 0 gives -1 % 2 = -1 in C#,
						// so it falls to B.
						AdManager.AssignGroup ((playerGroup - 1) % 2 == 0 ? AdManager.Group.A : AdManager.Group.B);

						if (UseMock)
							{
								_gameModel = MockGameState.CreateMockGameState();
								LevelRunner = MockLevelRunner;
							}
						else
							{
								// A fresh game is built first so persisted state is applied on top
								// of a complete model; with UseMock the mock state and mock runner
								// replace both.
								NewGame();

								if (!AlwaysStartNewGame)
									{
										InitApplyPersistedGameState();
									}
								LevelRunner = GameLevelRunner;
							}

						InitSocialLiasion (UseMockAchievements);

						UIGameModel = new GameUIModel (_gameModel);

						LevelRunner.Setup (_gameModel);

						Analytics.LanguageChanged (true);

						_initCompleted = true;
					}

				/// <summary>
				/// Unlike the other apply paths this rethrows after logging, so a bad saved state
				/// stops Init before _initCompleted is set and the startup coroutine goes no
				/// further.
				/// </summary>
				private void InitApplyPersistedGameState()
					{
						try
							{
								if (StartGameBehaviour.Instance.LoadedGameState != null)
									{
										_gameModel.ApplyPersistedGameState (StartGameBehaviour.Instance.LoadedGameState);
									}

								// With cloud sync on, the state just applied is written straight
								// back to the local save.
								if (StartGameBehaviour.Instance.Settings.CloudSyncOn.Value)
									{
										SaveLocally (_gameModel);
									}

								// The development unlocks run after the saved state is applied, so
								// they add to real progress rather than being overwritten by it.
								if (DevelopmentMode)
									{
										DevelopmentUseOnlyMuthafuckas.UnlockEverything();

										if (CompleteEverything)
											{
												DevelopmentUseOnlyMuthafuckas.CompleteEverything();
											}
										else if (CompleteEpisodeToLvl12)
											{
												DevelopmentUseOnlyMuthafuckas.CompleteEpisodeToLvl12 (EpisodeToComplete);
											}
									}
							}
						catch (Exception ex)
							{
								StartGameBehaviour.Instance.PersistenceManager.BackupSaveFileLocally();
								Debug.Log ("Error restoring game state: " + ex.Message);
								Debug.Log ("TargetSite: " + ex.TargetSite);
								Debug.Log ("StackTrace: " + ex.StackTrace);
								Debug.Log ("Source: " + ex.Source);
								if (StartGameBehaviour.Instance.LoadedGameState != null)
									{
										// Serializing the bad state is best effort; any failure
										// there is swallowed so the original exception is the one
										// rethrown.
										try
											{
												string json = JsonUtility.ToJson (StartGameBehaviour.Instance.LoadedGameState);
												Debug.Log ("Error in LoadedGameState: " + json);
											}
										catch
											{
											}
									}
								else
									{
										Debug.Log ("Error, but LoadedGameState was null");
									}

								throw;
							}
					}

				/// <summary>
				/// The achiever is built from the config's achievement list and handed to whichever
				/// liaison is chosen; UseSocialLiasion also receives the ResetAchievements
				/// inspector flag.
				/// </summary>
				private void InitSocialLiasion (bool useMockSocialLiasion = false)
					{
						if (_gameModel == null)
							{
								throw new Exception ("Cannot init social liasion before the game model has been instantiated");
							}

						f13Achiever achiever = new f13Achiever (_gameModel, StartGameBehaviour.Instance.GameConfig.Achievements);

						if (useMockSocialLiasion)
							{
								SocialLiaison = new MockSocialLiaison (_gameModel, StartGameBehaviour.Instance.GameConfig.Leaderboards, achiever);
							}
						else
							{
								SocialLiaison = new AndroidSocialLiaison (_gameModel, StartGameBehaviour.Instance.GameConfig.Leaderboards, achiever);
							}

						_gameModel.UseSocialLiasion (SocialLiaison, ResetAchievements);
					}

				private void InitAppsFlyer()
					{
						AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_KEY");
						AppsFlyer.setAppID ("YOUR_APP_ID");
						AppsFlyer.init ("YOUR_DEV_KEY", "AppsFlyerTrackerCallbacks");
					}

				/// <summary>
				/// Settings already held by StartGameBehaviour are reused as they are; only when
				/// none exist is a bundle built from platform defaults, loaded, and saved back if
				/// loading failed or defaults are forced.
				/// </summary>
				private void InitSettings()
					{
						Settings = StartGameBehaviour.Instance.Settings;

						if (Settings == null)
							{
								Settings = new SettingsBundle(StartGameBehaviour.Instance.DefaultSettingsForPlatform);

								bool loaded = Settings.Load();

								if (AlwaysUseDefaultSettings || loaded == false)
									{
										Settings.Save();
									}
							}
					}

				/// <summary>
				/// Compares names of every scene currently loaded, so a scene that is still loading
				/// asynchronously may not yet count.
				/// </summary>
				private bool IsSceneLoaded (string scene)
					{
						var loadedScenes = new List<string>();
						for (int i = 0; i < SceneManager.sceneCount; i++)
							{
								loadedScenes.Add (SceneManager.GetSceneAt (i).name);
							}
						return loadedScenes.Contains (scene);
					}

				/// <summary>
				/// A new SaveGameMechanics per call lets any model be saved, such as the reset copy
				/// in ResetProgress, without touching _saveGameMechanics.
				/// </summary>
				private void SaveLocally (GameModel gameModel)
					{
						var saveGameMechanics = new SaveGameMechanics (gameModel, false);
						saveGameMechanics.SaveLocally();
					}

				private void SaveCloud (GameModel gameModel)
					{
						var saveGameMechanics = new SaveGameMechanics (gameModel, false);
						saveGameMechanics.SaveCloud();
					}

				public DebugSettingsBundle _debugSettingsBundle;

				private bool _initCompleted = false;
				private bool _usingMockDate = false;

				private IEnumerator InitAfterStartupCoroutine()
					{
						// Waiting until the end of the first frame lets other objects finish their
						// own Start before this one continues.
						yield return new WaitForEndOfFrame();

						AndroidJNIHelper.debug = false;

						if (_debugSettingsBundle != null)
							{
							_debugSettingsBundle.Initialize();
							}

						Debug.Log("--> Waiting for StartGameBehaviour to be ready....");
						// Polls once per frame with no time limit; startup stays here for as long
						// as StartGameBehaviour is missing or not ready.
						while (StartGameBehaviour.Instance == null || StartGameBehaviour.Instance.IsReady == false)
						{
							yield return null;
						}
						Debug.Log("--> StartGameBehaviour is ready");

						Init();
							
						// The UIWorkflow scene is loaded additively only when it is absent and not
						// disabled; progress is passed to the loading screen if one exists.
						if (IsSceneLoaded ("UIWorkflow") == false && DisableUIWorkFlow == false)
						{
							Debug.Log ("--> Loading UIWorkflow scene");
							var op = SceneManager.LoadSceneAsync ("UIWorkflow", LoadSceneMode.Additive);
							while (op.isDone == false)
							{
								if (LoadingScreenBehaviour.Instance != null)
									{
										LoadingScreenBehaviour.Instance.UpdateProgressLoadingUIWorkflow (op.progress);
									}
									yield return null;
							}
						}

						// UIManager is initialized only after UIWorkflow has finished loading or
						// was found already loaded; the LoadingScene is then unloaded without
						// waiting for it.
						UIManager._instance.Initialize();
						if (IsSceneLoaded ("LoadingScene"))
						{
							Debug.Log ("--> Unloading LoadingScene");
							SceneManager.UnloadSceneAsync ("LoadingScene");
						}

						// Notifications are scheduled once before asking permission, and again in
						// the callback when permission is granted.
						Notifications = NotificationScheduler;
						Notifications.Init (_gameModel);
						Notifications.ScheduleNotifications();
						Notifications.AskPermission (AskNotificationPermissionCallback);
					}

				/// <summary>
				/// Only the first answer is stored in the model flags and sent to analytics; later
				/// answers still reschedule on success but leave the flag and analytics alone.
				/// </summary>
				private void AskNotificationPermissionCallback (bool success)
					{
						if (success)
							{
								NotificationScheduler.ScheduleNotifications();
							}

						var key = "allowedNotifications";
						if (_gameModel.Flags.ContainsKey (key) == false)
							{
								_gameModel.Flags[key] = success;
								Analytics.AllowedNotifications (success);
							}
					}

				/// <summary>
				/// Saves only when the app goes into pause, not on resume, and only after Init has
				/// finished so the model exists.
				/// </summary>
				void OnApplicationPause (bool pause)
					{
						if (_initCompleted && pause)
							{
								_gameModel.TriggerSaveGame();
							}
					}

				private void OnApplicationQuit()
					{
						// Runs before the save, so anything it changes in the model is included in
						// the save on quit.
						F13TutorialManager.MaybeSkipTutorial();

						if (_initCompleted)
							{
								_gameModel.TriggerSaveGame();
							}
					}

				private void Start()
					{
					// A duplicate destroys itself and returns before touching the static fields or
					// starting its own coroutine.
					using (new ProfileScope())
						{ 
						if (Instance != null)
							{
								Destroy (gameObject);
								return;
							}

						Instance = this;
						DevelopmentUseOnlyMuthafuckas = this;

						InitSettings();

						StartCoroutine(InitAfterStartupCoroutine());
					}
				}

		/////************* DEVELOPMENT STUFF **********/

				bool IDevelopment.IsDevelopmentMode
					{
						// Answers with the inspector DevelopmentMode field as it is set on this
						// object.
						get { return DevelopmentMode; }
					}

				bool IDevelopment.IsUsingMockDate
					{
						// Becomes true after the first SetDay or AddDay and is never reset in this
						// class.
						get { return _usingMockDate; }
					}

				bool IDevelopment.DisableTutorialMessages
					{
						get { return _debugSettingsBundle.DisableTutorialsOn.Value; }
					}

				/// <summary>
				/// Changes the shared WeaponConfig object in place, so every later reader of that
				/// config sees the new transform; First throws if no config has the weapon's ID.
				/// </summary>
				void IDevelopment.RefreshWeaponFromConfig (WeaponUIModel weapon, Vector3 position, Vector3 rotation, Vector3 scale)
					{
						WeaponConfig weaponConfig = StartGameBehaviour.Instance.GameConfig.WeaponList.AllWeapons.First (w => w.InternalID == weapon.ID);
						weaponConfig.UIPresentationPosition = position;
						weaponConfig.UIPresentationRotation = rotation;
						weaponConfig.UIPresentationScale = scale;

						weapon.RefreshFromConfig (weaponConfig);
					}

				void IDevelopment.DeleteSaveGame()
					{
						// The current save is copied to a name suffixed with the UTC file time
						// before deletion, so each delete leaves a uniquely named copy.
						string filePath = Application.persistentDataPath + "/f13_save.sav";
						if (System.IO.File.Exists (filePath) == false)
							{
								Debug.Log ("No save file to delete!");
								return;
							}

						System.IO.File.Copy (filePath, Application.persistentDataPath +"/f13_save" + DateTime.Now.ToFileTimeUtc() + ".sav");

						System.IO.File.Delete (filePath);
						Debug.Log ("Save file deleted!");
					}

				void IDevelopment.FillCurrency()
					{
						// Tops currency up to one short of the unlock amount: with
						// LootUnlockAmount 100 and Currency 40 it adds 59, reaching 99; at 99 or
						// above nothing is added.
						int amountToAdd = (_gameModel.Loot.LootUnlockAmount - 1) - _gameModel.Loot.Currency;

						if (amountToAdd > 0)
							{
								_gameModel.Loot.AddCurrency (amountToAdd, null, null, true);
							}
					}

				void IDevelopment.AddToCharacterBodyCount (CharacterUIModel character, int bodyCount)
					{
						CharacterModel model = _gameModel.AllCharacters.FirstOrDefault (c => c.ID == character.ID);
						if (model == null)
						{
							Debug.Log ("Could not find character model for ID: " + character.ID);
							return;
						}
						model.AddToBodyCount (bodyCount);
					}

				/// <summary>
				/// Writes one name key and one hint_ key per level across every series and episode,
				/// joined by commas and wrapped in braces, into Resources/Locales under the data
				/// path, replacing any earlier file.
				/// </summary>
				void IDevelopment.GenerateLevelLocalizationFile()
					{
						var result = StartGameBehaviour.Instance.GameConfig.Series.SelectMany (s => s.Episodes)
							.SelectMany (e => e.Levels)
							.Select (l =>
							{
								return string.Format("\"{0}\": \"PlaceholderName\"," + Environment.NewLine + "\"hint_{0}\": \"PlaceholderHint\"" + Environment.NewLine, l.Name_BabelID);
							})
							.Aggregate ((t1, t2) => t1 + "," + t2);

						string filename = "BlankLevelLocalization";
						string path = string.Format("{0}/Resources/Locales/{1}.json", Application.dataPath, filename);
						if (System.IO.File.Exists (path))
							{
								System.IO.File.Delete (path);
							}

						System.IO.File.WriteAllText(path, "{" + Environment.NewLine + result + "}");
					}
		
				void IDevelopment.UnlockEverything()
					{
						// Adds 300 to the current character only when the total is under 300,
						// which leaves a total of at least 300.
						if (_gameModel.TotalBodyCount < 300)
							{
								_gameModel.CurrentCharacter.AddToBodyCount (300);
							}

						foreach (var nonConsumableProduct in _gameModel.Store.NonConsumableProducts)
						{
							nonConsumableProduct.Provision (false, true);
						}

						var unlockables = new List<IUnlockable>();
						unlockables.AddRange (_gameModel.AllSeries);
						unlockables.AddRange (_gameModel.AllEpisodes);
						unlockables.AddRange (_gameModel.AllEpisodicLevels);
						unlockables.AddRange (_gameModel.AllCharacters);
						unlockables.AddRange (_gameModel.AllWeapons);

						// Weapons from index 2 onward get 5 to 9 extra copies each, since
						// Random.Range with ints excludes the upper bound; then every weapon is
						// unlocked and gets one more.
						for (int i = 2; i < _gameModel.AllWeapons.Length; ++i)
							{
								int extraCopies = UnityEngine.Random.Range (5, 10);
								for (int j = 0; j < extraCopies; ++j)
									{
										_gameModel.AllWeapons[i].IncrementQuantity();
									}
							}
						foreach (var weapon in _gameModel.AllWeapons)
							{
								if (weapon.Locked)
									{
										weapon.Unlock();
									}
								weapon.IncrementQuantity();
							}

						// Filtering by Locked after the weapon loop skips weapons unlocked above,
						// so Unlock runs only on items still locked.
						unlockables = unlockables.Where (m => m.Locked).ToList();
						unlockables.ForEach (m => m.Unlock());

						_gameModel.SetPlayingLevel (_gameModel.AllEpisodicLevels[0]);
					}

				void IDevelopment.CompleteEverything()
					{
						// Levels already completed are skipped; the rest are started and ended
						// with the same arguments used elsewhere for a win.
						foreach (var level in _gameModel.AllEpisodicLevels)
							{
								if (level.Completed)
									{
										continue; 
									}
								level.LevelStarted();
								level.LevelEnded (true, false, 0);
							}

						foreach (var episode in _gameModel.AllEpisodes)
							{
								episode.SelectLevel (episode.Levels[0]);
								episode.UnlockViewed();
								episode.CompletedViewed();
							}

						foreach (var character in _gameModel.AllCharacters)
							{
								character.UnlockViewed();
							}
					}

				/// <summary>
				/// Completes every level of the first index episodes except the very last: with
				/// index 2 it gathers the levels of episodes 0 and 1 and drops the final level of
				/// episode 1.
				/// </summary>
				void IDevelopment.CompleteEpisodeToLvl12 (int index)
					{
						var levels = new List<LevelModel>();
						for (int i = 0; i < index; i++)
							{
								levels.AddRange (_gameModel.AllEpisodes[i].Levels);
							}

						levels.RemoveAt (levels.Count - 1);

						foreach (var level in levels)
							{
								if (level.Completed)
									{
										continue;
									}
								level.LevelStarted();
								level.LevelEnded (true, false, 0);
							}
					}

				/// <summary>
				/// Every daily lookup after this uses the mock date until the next SetDay or
				/// AddDay.
				/// </summary>
				void IDevelopment.SetDay (int year, int month, int day)
					{
						_usingMockDate = true;
						var mockDate = new MockDate (year, month, day);
						_gameModel.Daily.UseDate (mockDate);
						var date = mockDate.GetDate();
						Debug.Log ("Using Date: " + date.ToShortDateString());
					}

				void IDevelopment.AddDay()
					{
						_usingMockDate = true;
						// The mock date is rebuilt from the daily model's current date, so
						// repeated calls advance one day each from whatever date is in use.
						var mockDate = new MockDate (_gameModel.Daily.Date.Year, _gameModel.Daily.Date.Month, _gameModel.Daily.Date.Day);
						mockDate.AddDay();
						_gameModel.Daily.UseDate (mockDate);
						var date = mockDate.GetDate();
						Debug.Log ("Using Date: " + date.ToShortDateString());
					}

				void IDevelopment.FillStreak()
					{
						// The bound is reread each pass while i starts from the counter's value at
						// entry: with counter 2 and length 7 it runs for i = 2 to 5, four days,
						// each completing that day's daily level if needed and then moving the
						// date forward.
						for (int i = _gameModel.Daily.StreakCounter; i < _gameModel.Daily.StreakLength - 1; i++)
							{
								var nextDailyLevel = _gameModel.Daily.FindCurrentDailyLevel();
								if (nextDailyLevel.Completed == false)
									{
										nextDailyLevel.LevelStarted();
										nextDailyLevel.LevelEnded (true, false, 4);
									}
								DevelopmentUseOnlyMuthafuckas.AddDay();
							}
					}

				void IDevelopment.ReloadGameState()
					{
						// Each call replaces _loadMech; the handler reads the field, so it uses
						// the newest loader even if an older one finishes.
						_loadMech = new LoadGameMechanics (StartGameBehaviour.Instance.GameConfig,
							StartGameBehaviour.Instance.PreviousConfigVersions, false, null);
						_loadMech.FinishedLoading += LoadMech_GameStateLoaded;
						_loadMech.StartLoad (false);
					}

				void IDevelopment.TryCloudLoad()
					{
						_loadMech = new LoadGameMechanics (StartGameBehaviour.Instance.GameConfig,
							StartGameBehaviour.Instance.PreviousConfigVersions, true, null);
						_loadMech.FinishedLoading += LoadMech_GameStateLoaded;
						_loadMech.StartLoad (false);
					}

				LoadGameMechanics _loadMech;

				/// <summary>
				/// Only the local saved copy is applied; when the loader found nothing the model is
				/// left unchanged.
				/// </summary>
				private void LoadMech_GameStateLoaded (object sender, EventArgs e)
					{
						var gameStateLoaded = _loadMech.LocalSavedGame != null;

						Debug.Log ("Test TryCloudLoad completed, loaded game state: " + gameStateLoaded);

						if (gameStateLoaded)
							{
								_gameModel.ApplyPersistedGameState (_loadMech.LocalSavedGame.SavedState);
							}
					}

	// Hack in a game state
	void IDevelopment.HackGameState (GameHackBehaviour hacker)
		{
		// Restarts the live model from scratch before applying the hacker's settings, so earlier
		// progress in memory is discarded.
		_gameModel.NewGame();
		if (!string.IsNullOrEmpty (hacker.Completed))
			{
			// Completed takes entries like "1:13|2:5", with a one-based episode number and a level
			// count; that example completes all 13 levels of the first episode and the first 5 of
			// the second.
			string[] entries = hacker.Completed.Split ('|');
			foreach (string entry in entries)
				{
				string[] parts = entry.Split (':');
				int episodeIndex = int.Parse (parts[0]) - 1;
				int lvlCount = int.Parse (parts[1]);
				var episode = _gameModel.AllEpisodes[episodeIndex];

					// An episode that needs a purchase is provisioned through its store product; a
					// free locked one gets enough body count on the first character to cover its
					// price and is then unlocked.
					if (episode.RequiresPurchase)
						{
						var product = _gameModel.Store.NonConsumableProducts.FirstOrDefault (p => p.Content == episode);
						product.Provision(true, false);
						}
					else if (episode.Locked)
						{
						int shortfall = episode.Price - _gameModel.TotalBodyCount;
						_gameModel.AllCharacters[0].AddToBodyCount (shortfall);
						episode.Unlock();
						episode.UnlockViewed();
						}

					for (int l = 0; l < lvlCount; l++)
					{
						var lvl = episode.Levels[l];
						episode.SelectLevel (lvl);
						lvl.LevelStarted();
						lvl.LevelEnded(true, false, 0);
					}

				// A count of 13 is treated as a finished episode: the first level is reselected
				// and the completion is marked as viewed.
				if (lvlCount == 13)
						{
							episode.SelectLevel (episode.Levels[0]);
							episode.CompletedViewed();
						}
					}
			}

				// Only raises the total to the requested body count; a requested value at or below
				// the current total adds nothing.
				int addBodyCount = hacker.BodyCount > _gameModel.TotalBodyCount ? hacker.BodyCount - _gameModel.TotalBodyCount : 0;
				_gameModel.AllCharacters[0].AddToBodyCount (addBodyCount);

				foreach (var episode in _gameModel.AllEpisodes)
					{
						if (episode.RequiresPurchase == false && episode.Locked)
							{
								episode.Unlock();
							}
					}

				// Picks random weapons of the tier with repetition, so the same weapon can be
				// chosen several times and gain several copies.
				Action<WeaponTier, int> addRandomWeapons = (WeaponTier tier, int count) =>
					{
						WeaponModel[] weapons = _gameModel.AllWeapons.Where (w => w.Tier == tier).ToArray();
						for (int x = 0; x < count; x++)
							{
								int randomIndex = UnityEngine.Random.Range(0, weapons.Length);
								var weapon = weapons[randomIndex];
								if (weapon.Locked)
									{
										weapon.Unlock();
									}
								weapon.IncrementQuantity();
							}
					};

				if (hacker.NumTier1 > 0) addRandomWeapons.Invoke(WeaponTier.Tier1, hacker.NumTier1);
				if (hacker.NumTier2 > 0) addRandomWeapons.Invoke(WeaponTier.Tier2, hacker.NumTier2);
				if (hacker.NumTier3 > 0) addRandomWeapons.Invoke(WeaponTier.Tier3, hacker.NumTier3);

				// Unknown IDs in the list are skipped without an error.
				if (!string.IsNullOrEmpty (hacker.AddWeaponIDs))
					{
						string[] ids = hacker.AddWeaponIDs.Split ('|');
						foreach (string id in ids)
						{
							var weapon = _gameModel.AllWeapons.FirstOrDefault(weap => weap.ID == id);
							if (weapon != null)
								{
									if (weapon.Locked)
									{
										weapon.Unlock();
									}
									weapon.IncrementQuantity();
								}
						}
					}

				// The hacker's rank is one-based and stored zero-based, clamped so values of 0 or
				// below become 0.
				int bloodlustRank = hacker.BloodlustRank - 1;
				bloodlustRank = bloodlustRank < 0 ? 0 : bloodlustRank;

				var persistLoot = new PersistLoot
					{
						ID = _gameModel.Loot.ID,
						GrindTimesPlayed = hacker.MurderMarathonTimesPlayed,
						GrindHighScore = hacker.MurderMarathonStreak,
							GrindTotalKills = hacker.MurderMarathonTotalKills,
							LootDropCount = bloodlustRank
				};
				// Loot is overwritten from the persisted form and the whole hacked model is then
				// saved locally at once.
				_gameModel.Loot.FromPersistableObject (persistLoot);
				var saveGameMechanics = new SaveGameMechanics (_gameModel, false);
				saveGameMechanics.SaveLocally();
		}

		void IDevelopment.ResetAchievments()
			{
			_gameModel.ResetAchievements();
			}
		}
	}
