/*
 * Holds the game's remote settings as static fields and refreshes all of them whenever Unity
 * RemoteSettings reports an update. Initialize subscribes to RemoteSettings.Updated and runs one
 * refresh straight away, so the values are current before the first update arrives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnalyticsClient
{
    public class UnityRemoteSettingsBehaviour : MonoBehaviour
    {
        #region Unity Remote Settings

        public static RemoteSettingBool Setting_EpisodeEndAdsEnabled = new RemoteSettingBool("EpisodeEndAds", true);
        public static RemoteSettingBool Setting_TutorialManagerEnabled = new RemoteSettingBool("TutorialManagerEnabled", true);
        public static RemoteSettingBool Setting_AdClientIsUnity = new RemoteSettingBool("AdClientIsUnity", false);
        
        #endregion
        
        #region Unity Lifecycle
        
        /// <summary>
        /// The first instance is kept as Instance. A later one destroys only this component, not
        /// its GameObject.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }
        }
        #endregion

        #region Public Methods

        public void Initialize()
        {
            UnityEngine.Debug.Log("Remote Settings started");
            RemoteSettings.Updated += HandleRemoteUpdate;
            HandleRemoteUpdate();
        }
        

        #endregion
        
        #region Private Methods

        void HandleRemoteUpdate()
        {
            UnityEngine.Debug.Log("Remote Settings Update called");
            
            foreach (RemoteSettingBase remoteSetting in _remoteSettings)
            {
                remoteSetting.Refresh();
            }
        }
        #endregion

        /// <summary>
        /// Static initializers run in textual order, so the settings above already exist when this
        /// list is built; declaring the list before them would fill it with nulls. A new setting
        /// must be added here to be refreshed.
        /// </summary>
        static List<RemoteSettingBase> _remoteSettings = new List<RemoteSettingBase>
        {
            Setting_EpisodeEndAdsEnabled,
            Setting_TutorialManagerEnabled,
            Setting_AdClientIsUnity
        };
        
        #region Singleton Behaviour
        public static UnityRemoteSettingsBehaviour Instance;
        #endregion
    }
}
