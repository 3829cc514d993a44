// Stand-in for Unity Ads (UnityEngine.Advertisements): once initialized an ad is always ready; a shown
// ad is printed and finishes at the next frame.
using System;
using StandIns.Services;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool _initialized;
        static NextFrame _showing;

        public static bool isShowing { get { return _showing != null; } }

        public static void Initialize(string gameId)
        {
            // Initialization takes effect at once here, so IsReady is true right after it; in
            // Unity Ads, initializing and loading an ad take time.
            _initialized = true;
            Debug.Log("Unity Ads: initialized (game " + gameId + ")");
        }

        public static bool IsReady(string placementId) { return _initialized && !isShowing; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var callback = showOptions == null ? null : showOptions.resultCallback;
            if (!IsReady(placementId))
            {
                Debug.Log("Unity Ads: ad '" + placementId + "' not ready");
                NextFrame.Run(() => { if (callback != null) callback(ShowResult.Failed); });
                return;
            }
            Debug.Log("Unity Ads: showing ad '" + placementId + "'");
            _showing = NextFrame.Run(() =>
            {
                _showing = null;
                Debug.Log("Unity Ads: ad '" + placementId + "' finished");
                if (callback != null) callback(ShowResult.Finished);
            });
        }
    }
}
