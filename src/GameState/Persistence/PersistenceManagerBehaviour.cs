using System;
using System.Collections;
using System.Collections.Generic;
using Config;
using GameState.Persistence.Local;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState.Persistence
{
    /// <summary>
    /// Loads the saved game: the local save, and the cloud save too when asked. Every load ends in
    /// Loaded or NoData; where the two saves leave a choice it raises a decision event first and
    /// waits for one of the Choose methods (or ResolveCloudConflict).
    /// </summary>
    public class PersistenceManagerBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Real time a cloud load may take before CloudLoadTimeout.
        /// </summary>
        public float CloudLoadTimeoutSeconds = 10f;
        public bool ShowLog;

        private GameConfig _gameConfig;
        private List<GameConfig> _previousConfigVersions;
        private LoadGameMechanics _loadGameMechanics;
        private bool _alwaysAsk;

        public event EventHandler<LoadedDataEventArgs> Loaded;
        public event EventHandler NoData;
        public event EventHandler<LoadedDataEventArgs> UseCloudDecision;
        public event EventHandler<LocalVsCloudEventArgs> UseLocalOrCloudDecision;
        public event EventHandler<ConflictEventArgs> CloudConflict;
        public event EventHandler CloudLoadTimeout;
        public event EventHandler StartCloudLoad;
        public event EventHandler FinishCloudLoad;

        public LoadState State { get; private set; }

        public void Init(GameConfig gameConfig, List<GameConfig> previousConfigVersions)
        {
            _gameConfig = gameConfig;
            _previousConfigVersions = previousConfigVersions;
        }

        /// <summary>
        /// A new load drops any load still under way. The player is asked whenever the cloud holds
        /// a save that the local one doesn't match; with alwaysAsk (cloud sync just turned on),
        /// whenever the cloud holds a save at all.
        /// </summary>
        public void StartLoad(bool useCloud, bool alwaysAsk)
        {
            _alwaysAsk = alwaysAsk;
            State = LoadState.Loading;
            _loadGameMechanics = new LoadGameMechanics(_gameConfig, _previousConfigVersions, useCloud, LoadGameMechanics_CloudConflict);
            _loadGameMechanics.FinishedLoading += LoadGameMechanics_FinishedLoading;

            if (useCloud)
            {
                Raise(StartCloudLoad);
                StartCoroutine(CloudLoadTimer(_loadGameMechanics));
            }
            _loadGameMechanics.StartLoad(ShowLog);
        }

        /// <summary>
        /// Without a local save this is the same as ChooseNoData.
        /// </summary>
        public void ChooseLocalData()
        {
            UseSavedGame(_loadGameMechanics.LocalSavedGame);
        }

        public void ChooseCloudData()
        {
            UseSavedGame(_loadGameMechanics.CloudSavedGame);
        }

        public void ChooseNoData()
        {
            UseSavedGame(null);
        }

        public void ResolveCloudConflict(SaveGameMetadata resolveConflictChoice, List<SaveGameMetadata> willDelete)
        {
            State = LoadState.Loading;
            Raise(StartCloudLoad);
            _loadGameMechanics.ResolveCloudConflict(resolveConflictChoice, willDelete);
        }

        public void BackupSaveFileLocally()
        {
            new LocalLoader(SaveGameMechanics.SaveFileName, ShowLog).BackupSaveFileLocally();
        }

        private void LoadGameMechanics_FinishedLoading(object sender, EventArgs e)
        {
            // a load that a newer one replaced, or that timed out
            if (sender != _loadGameMechanics || State != LoadState.Loading)
            {
                return;
            }

            if (_loadGameMechanics.UseCloud)
            {
                Raise(FinishCloudLoad);
            }

            var local = _loadGameMechanics.LocalSavedGame;
            var cloud = _loadGameMechanics.CloudSavedGame;
            if (cloud == null || (local != null && _alwaysAsk == false && JsonUtility.ToJson(local.SavedState) == JsonUtility.ToJson(cloud.SavedState)))
            {
                UseSavedGame(local);
            }
            else if (local == null)
            {
                State = LoadState.UseCloudDecision;
                if (UseCloudDecision != null)
                {
                    UseCloudDecision(this, new LoadedDataEventArgs { SavedGame = cloud });
                }
            }
            else
            {
                State = LoadState.LocalVsCloudDecision;
                if (UseLocalOrCloudDecision != null)
                {
                    UseLocalOrCloudDecision(this, new LocalVsCloudEventArgs { LocalSavedGame = local, CloudSavedGame = cloud });
                }
            }
        }

        private void LoadGameMechanics_CloudConflict(object sender, ConflictEventArgs e)
        {
            State = LoadState.CloudConflict;
            Raise(FinishCloudLoad);
            if (CloudConflict != null)
            {
                CloudConflict(this, e);
            }
        }

        private IEnumerator CloudLoadTimer(LoadGameMechanics loadGameMechanics)
        {
            yield return new WaitForSecondsRealtime(CloudLoadTimeoutSeconds);

            if (loadGameMechanics == _loadGameMechanics && State == LoadState.Loading)
            {
                Debug.Log("Cloud load timed out");
                State = LoadState.Idle;
                Raise(FinishCloudLoad);
                Raise(CloudLoadTimeout);
            }
        }

        private void UseSavedGame(SavedGame savedGame)
        {
            State = LoadState.Idle;
            if (savedGame == null)
            {
                Debug.Log("No saved game: a new game starts");
                Raise(NoData);
            }
            else if (Loaded != null)
            {
                Debug.Log("Saved game loaded from " + savedGame.Source);
                Loaded(this, new LoadedDataEventArgs { SavedGame = savedGame });
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
