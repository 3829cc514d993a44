/*
 * Picks one ad provider backend and forwards all ad requests to it, with the manager reachable
 * through the static Instance. Initialize or ReInitialize must run before Show, IsReady or
 * GetAdClientName, since those use the backend without a null check. IsShowing and the pause
 * handler return early when no backend exists. The backend is chosen from a debug override first
 * and a remote setting second. Each call passes the static group set by AssignGroup.
 */
using GameState;
using GameSettings = GameState.GameSettings;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public enum Placement
    {
        BonusGame,
        MotherHelp,
        EndEpisode,
    }

    public enum Group
    {
        A,
        B,
    }

    public enum Status
    {
        Triggered,
        Started, 
        Finished,
        Failed,
        Skipped,
    }

    public delegate void OnComplete(Status status);

    public static AdManager Instance;
    /// <summary>
    /// Shared by all instances. It stays A until AssignGroup is called and is read at each Show and
    /// IsReady call.
    /// </summary>
    static Group _group = Group.A;

    AdClient _adClient;
    OnComplete _onCompleteCallback = null;

    public static void AssignGroup(Group group)
    {
        _group = group;
    }

    void Awake()
    {
        Instance = this;
    }

    public void Initialize()
    {
        using (new ProfileScope())
        {
            Instance = this;
            ReInitialize();
        }
    }

    /// <summary>
    /// The debug override wins: Unity returns true and IronSource returns false. Any other state
    /// falls through to the remote setting.
    /// </summary>
    bool UseUnityAdClient()
    {
        if (GameStateBehaviour.Instance.DebugSettings.UnityIsAdClientState == GameSettings.DebugSettingsBundle.ForceUnityIsAdClientState.Unity)
        {
            return true;
        }
        if (GameStateBehaviour.Instance.DebugSettings.UnityIsAdClientState == GameSettings.DebugSettingsBundle.ForceUnityIsAdClientState.IronSource)
        {
            return false;
        }
        return AnalyticsClient.UnityRemoteSettingsBehaviour.Setting_AdClientIsUnity.Value;
    }
    
    /// <summary>
    /// Returns false, so the client choice in ReInitialize rests on UseUnityAdClient alone.
    /// </summary>
    bool ShouldForceUseUnityAds()
    {
        return false;
    }

    /// <summary>
    /// Calling this again builds a fresh backend, so the choice can follow a changed setting.
    /// </summary>
    public void ReInitialize()
    {
        using (new ProfileScope())
        {
            var forceUnityAds = ShouldForceUseUnityAds();
            var useUnityAds = UseUnityAdClient();

            Debug.Log("AdClientIsUnity: " + useUnityAds);
            
            if (forceUnityAds || useUnityAds)
            {
                _adClient = new UnityAdClient();
            }
            else
            {
                _adClient = new IronSourceAdClient();
            }
            
            _adClient.Initialize();
        }
    }

    public void Show(Placement placement, OnComplete callback)
    {
        _adClient.Show(placement, _group, callback);
    }

    public bool IsReady(Placement placement)
    {
        return _adClient.IsReady(placement, _group);
    }

    public bool IsShowing()
    {
        if (_adClient == null)
        {
            return false;
        }

        return _adClient.IsShowing();
    }

    void OnApplicationPause(bool isPaused)
    {
        if (_adClient == null)
        {
            return;
        }
        _adClient.OnApplicationPause(isPaused);
    }

    public string GetAdClientName()
    {
        return _adClient.GetID();
    }
}
