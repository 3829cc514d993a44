/*
 * Shows ads through Unity Ads, mapping each placement and group to a placement ID and each
 * ShowResult to an AdManager status. Show stores the caller's callback and passes
 * OnAdResultCallback in the show options, so the SDK's result reaches the caller mapped to a
 * status.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdClient : AdClient
{
    AdManager.OnComplete _onCompleteCallback;

    string gameId = "YOUR_UNITY_GAME_ID";

    public override string GetID()
    {
        return "UnityAdClient - ID:"+ gameId;
    }
    
    public override void Initialize()
    {
        Advertisement.Initialize(gameId);

    }

    public override void Show(AdManager.Placement placement, AdManager.Group group, AdManager.OnComplete callback)
    {
        Debug.Log("UnityAdClient.Show(" + placement + ")");
        _onCompleteCallback = callback;
        var options = new ShowOptions();
        options.resultCallback = OnAdResultCallback;
        Advertisement.Show(GetPlacementId(placement, group), options);
    }

    /// <summary>
    /// Builds the ID by appending the group name. For example, EndEpisode with group B gives
    /// episodeEndB. An unmatched value gives an empty string.
    /// </summary>
    protected string GetPlacementId(AdManager.Placement placement, AdManager.Group group)
    {
        switch (placement)
        {
            case AdManager.Placement.EndEpisode:
                return "episodeEnd" + group.ToString();
            case AdManager.Placement.BonusGame:
                return "bonusGame" + group.ToString();
            case AdManager.Placement.MotherHelp:
                return "motherHelp" + group.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Any result other than the three listed is reported as Failed.
    /// </summary>
    protected AdManager.Status GetStatus(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
                return AdManager.Status.Failed;
            case ShowResult.Finished:
                return AdManager.Status.Finished;
            case ShowResult.Skipped:
                return AdManager.Status.Skipped;
        }

        return AdManager.Status.Failed;
    }

    private void OnAdResultCallback(ShowResult result)
    {
        // Skips reporting when no callback is stored, such as when Show was given a null callback.
        if (_onCompleteCallback == null)
        {
            return;
        }
        _onCompleteCallback(GetStatus(result));
    }

    public override bool IsReady(AdManager.Placement placement, AdManager.Group group)
    {
        var isReady = Advertisement.IsReady(GetPlacementId(placement, group));
        Debug.Log("UnityAdClient.IsReady: " + isReady);
        return isReady;
    }

    public override bool IsShowing()
    {
        // Reads the SDK's own flag, unlike the IronSource client, which tracks showing itself.
        return Advertisement.isShowing;
    }

    public override void OnApplicationPause(bool isPaused)
    {
    }
}
