// Stand-in for the ironSource SDK (IronSource, IronSourceEvents, IronSourceError,
// IronSourcePlacement): once initialized a rewarded video is always available; a shown video opens and
// starts at once, and ends, rewards and closes at the next frame.
using System;
using StandIns.Services;
using UnityEngine;

public class IronSourceError
{
    readonly int _code;
    readonly string _description;

    public IronSourceError(int code, string description)
    {
        _code = code;
        _description = description;
    }

    public int getCode() { return _code; }
    public string getDescription() { return _description; }
    public override string ToString() { return _code + " : " + _description; }
}

/// <summary>
/// Empty here, so rewarded handlers learn nothing about the placement or its reward, whereas the
/// SDK's placement carries the placement name and the reward's name and amount.
/// </summary>
public class IronSourcePlacement
{
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void Opened() { if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent(); }
    internal static void Closed() { if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent(); }
    internal static void AvailabilityChanged(bool available) { if (onRewardedVideoAvailabilityChangedEvent != null) onRewardedVideoAvailabilityChangedEvent(available); }
    internal static void Started() { if (onRewardedVideoAdStartedEvent != null) onRewardedVideoAdStartedEvent(); }
    internal static void Ended() { if (onRewardedVideoAdEndedEvent != null) onRewardedVideoAdEndedEvent(); }
    internal static void Rewarded(IronSourcePlacement placement) { if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placement); }
    internal static void ShowFailed(IronSourceError error) { if (onRewardedVideoAdShowFailedEvent != null) onRewardedVideoAdShowFailedEvent(error); }
}

public class IronSource
{
    static readonly IronSource _agent = new IronSource();
    bool _initialized;
    NextFrame _showing;

    public static IronSource Agent { get { return _agent; } }

    public void init(string appKey)
    {
        var wasAvailable = isRewardedVideoAvailable();
        _initialized = true;
        Debug.Log("ironSource: initialized (app key " + appKey + ")");
        if (!wasAvailable) NextFrame.Run(() => IronSourceEvents.AvailabilityChanged(true));
    }

    public bool isRewardedVideoAvailable() { return _initialized && _showing == null; }

    public void showRewardedVideo(string placementName)
    {
        if (!isRewardedVideoAvailable())
        {
            Debug.Log("ironSource: rewarded video '" + placementName + "' not available");
            NextFrame.Run(() => IronSourceEvents.ShowFailed(new IronSourceError(509, "Show Fail - No ads to show")));
            return;
        }
        Debug.Log("ironSource: showing rewarded video '" + placementName + "'");
        _showing = NextFrame.Run(() =>
        {
            _showing = null;
            Debug.Log("ironSource: rewarded video '" + placementName + "' finished");
            IronSourceEvents.Ended();
            IronSourceEvents.Rewarded(new IronSourcePlacement());
            IronSourceEvents.Closed();
        });
        IronSourceEvents.Opened();
        IronSourceEvents.Started();
    }

    /// <summary>The SDK pauses its own work with the app; the stand-in has none.</summary>
    public void onApplicationPause(bool isPaused) { }
}
