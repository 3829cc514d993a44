/*
 * Drives rewarded videos through the IronSource SDK and turns its events into one completion
 * callback per Show. Show stores the callback, marks the ad as showing and sets the status to
 * Triggered. The started, ended and rewarded events then advance the status. The close or
 * show-failed event calls OnVideoComplete, which delivers the latest status and clears the showing
 * flag. Initialize must run before Show so the handlers are registered.
 */
using UnityEngine;

public class IronSourceAdClient : AdClient
{
    AdManager.OnComplete _onCompleteCallback;
    AdManager.Status _status;
    private bool _isShowing;

    private static string AppKey => "YOUR_IRONSOURCE_APP_KEY";

    public override string GetID()
    {
        return "IronSourceAdClient - ID: " + AppKey;
    }
    
    public override void Initialize()
    {
        IronSource.Agent.init(AppKey);

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
    }
    void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("RewardedVideoAdOpenedEvent");
    }
    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("RewardedVideoAdClosedEvent");
        
        OnVideoComplete();
    }
    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        Debug.Log("RewardedVideoAvailabilityChangedEvent: " + available);
    }
    void RewardedVideoAdStartedEvent()
    {
        Debug.Log("RewardedVideoAdStartedEvent");

        _status = AdManager.Status.Started;
    }
    void RewardedVideoAdEndedEvent()
    {
        Debug.Log("RewardedVideoAdEndedEvent");
        
        // Ended and rewarded both mark Finished, so either event alone makes the later close
        // report a completed view.
        _status = AdManager.Status.Finished;
    }
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        Debug.Log("RewardedVideoAdRewardedEvent");
        
        _status = AdManager.Status.Finished;
    }
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("RewardedVideoAdShowFailedEvent: " + error.getCode() + ":" + error.getDescription());
        
        // Reports Failed straight away through OnVideoComplete rather than waiting for a close
        // event.
        _status = AdManager.Status.Failed;
        
        OnVideoComplete();
    }
    
    void OnVideoComplete()
    {
        // Guards against a second completion. For example, a close that arrives after a show
        // failure has already been reported is dropped, so the callback fires once per Show.
        if (!_isShowing)
         {
             Debug.Log("Received OnVideoComplete() when _isShowing is false, ignoring this one");
             return;
         }

         _isShowing = false;
         _onCompleteCallback(_status);
    }
    
    public override void Show(AdManager.Placement placement, AdManager.Group group, AdManager.OnComplete callback)
    {
        // Resetting to Triggered means that a close with no started, ended or rewarded event
        // before it reports Triggered.
        _status = AdManager.Status.Triggered;
        _isShowing = true;
            
        _onCompleteCallback = callback;
        Debug.Log("RewardVideo Show");

        // The enum name, for example BonusGame, is passed as the IronSource placement name. The
        // group is not used.
        IronSource.Agent.showRewardedVideo(placement.ToString());
    }

    public override bool IsReady(AdManager.Placement placement, AdManager.Group group)
    {
        Debug.Log("RewardVideo Is Ready: " + IronSource.Agent.isRewardedVideoAvailable());
        // Ignores placement and group. Availability here is one flag for every placement.
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    public override bool IsShowing()
    {
        return _isShowing;
    }

    public override void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }
}
