/*
 * Bootstraps the game when it launches. Awake keeps a single instance, loads or creates the player
 * settings, sets the locale and prepares the persistence manager, then connects to Google Play
 * Services. The connection outcome decides how the save is loaded: with cloud sync if connected
 * and enabled, otherwise with the cloud flag off. A cloud timeout falls back the same way.
 * Whichever persistence event arrives, Loaded or NoData, marks the behaviour ready and sets
 * LoadedGameState, null when there was no save.
 */
using Config;
using GameState.CloudServices;
using GameState.GameSettings;
using GameState.Persistence;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameState
{
    /// <summary>
    /// Other code reaches the running instance through the static Instance field, which Awake sets
    /// once.
    /// </summary>
    public class StartGameBehaviour : MonoBehaviour
    {
        public GameConfig GameConfig;
        public List<GameConfig> PreviousConfigVersions;
        public PersistenceManagerBehaviour PersistenceManager;

        public static StartGameBehaviour Instance;

        public Persistence.Models.PersistGameState LoadedGameState { get; protected set; }
        public SettingsBundle Settings { get; protected set; }

        /// <summary>
        /// Stays false until the persistence manager raises Loaded or NoData.
        /// </summary>
        public bool IsReady { get; protected set; }

        /// <summary>
        /// True while a scene named LoadingScene is among the loaded scenes.
        /// </summary>
        public bool IsStarting
        {
            get
            {
                return IsSceneLoaded("LoadingScene");
            }
        }

        /// <summary>
        /// Returns the Android defaults from GameConfig whatever the current platform is;
        /// SettingsBundle uses them when Awake creates it.
        /// </summary>
        public SettingsConfig DefaultSettingsForPlatform
        {
            get
            {
                return this.GameConfig.AndroidDefaultSettings;
            }
        }

        /// <summary>
        /// Collects the name of every loaded scene and looks for an exact, case-sensitive match
        /// with the name passed in.
        /// </summary>
        public bool IsSceneLoaded(string scene)
        {
            var loadedScenes = new List<string>();
            var sceneCount = SceneManager.sceneCount;

            for (var i = 0; i < sceneCount; i++)
            {
                loadedScenes.Add(SceneManager.GetSceneAt(i).name);
            }

            return loadedScenes.Contains(scene);
        }

        private void PersistenceManager_NoData(object sender, EventArgs e)
        {
            this.IsReady = true;
            this.LoadedGameState = null;
        }

        private void PersistenceManager_Loaded(object sender, LoadedDataEventArgs e)
        {
            this.IsReady = true;
            this.LoadedGameState = e.SavedGame.SavedState;
        }

        /// <summary>
        /// Unsubscribes itself so it runs once. The timeout fallback is hooked up only when cloud
        /// sync is on, because only then does a cloud load start.
        /// </summary>
        private void Instance_Connected(object sender, EventArgs e)
        {
            GooglePlayServicesManager.Instance.Connected -= Instance_Connected;
            if (this.Settings.CloudSyncOn.Value)
            {
                this.PersistenceManager.CloudLoadTimeout += PersistenceManager_CloudLoadTimeout;
            }
            this.PersistenceManager.StartLoad(this.Settings.CloudSyncOn.Value, false);
        }

        /// <summary>
        /// Loads with the cloud flag off, since no cloud connection exists.
        /// </summary>
        private void Instance_ConnectionFailed(object sender, EventArgs e)
        {
            GooglePlayServicesManager.Instance.ConnectionFailed -= Instance_ConnectionFailed;
            this.PersistenceManager.StartLoad(false, false);
        }

        /// <summary>
        /// Unsubscribes before retrying so the load restarts with cloud off once, not on every
        /// later timeout.
        /// </summary>
        private void PersistenceManager_CloudLoadTimeout(object sender, EventArgs e)
        {
            this.PersistenceManager.CloudLoadTimeout -= PersistenceManager_CloudLoadTimeout;
            this.PersistenceManager.StartLoad(false, false);
        }

        void Awake()
        {
            using (new ProfileScope())
            {
                // A second copy, such as one left from a scene reload, is destroyed at once, and
                // the early return keeps it from registering any handlers.
                if (Instance != null)
                {
                    DestroyImmediate(this.gameObject);
                    return;
                }
                Instance = this;

                if (this.PreviousConfigVersions == null)
                {
                    this.PreviousConfigVersions = new List<GameConfig>();
                }

                var facebookManager = new FacebookManager();
                facebookManager.Init();

                AndroidJNIHelper.debug = false;

                Settings = new SettingsBundle(DefaultSettingsForPlatform);
                // On first run, or when nothing is stored, the defaults are saved so that later
                // launches find settings.
                if (!Settings.Load())
                {
                    Settings.Save();
                }

                LocalizationManager.Instance.SetLocale(this.Settings.Language.Value);

                this.PersistenceManager.Init(this.GameConfig, this.PreviousConfigVersions);
                // The handlers are attached before Connect, because any connection outcome leads
                // straight to StartLoad.
                this.PersistenceManager.Loaded += PersistenceManager_Loaded;
                this.PersistenceManager.NoData += PersistenceManager_NoData;

                Debug.Log("Attempting to connect to Google Play Services");
                GooglePlayServicesManager.Instance.ConnectionFailed += Instance_ConnectionFailed;
                GooglePlayServicesManager.Instance.Connected += Instance_Connected;
                GooglePlayServicesManager.Instance.Connect();
            }
        }
    }
}
