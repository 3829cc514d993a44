/*
 * Wraps the plugin's connection so callers get its result as a plain event. Connect subscribes for
 * one result and unsubscribes as soon as it arrives.
 */
using System;
using SA.Common.Pattern;

namespace GameState.CloudServices
{
    /// <summary>
    /// Signs the player in to Google Play Games. Each Connect ends in one Connected or
    /// ConnectionFailed; when already signed in, Connected is raised at once.
    /// </summary>
    public class GooglePlayServicesManager : Singleton<GooglePlayServicesManager>
    {
        public event EventHandler Connected;
        public event EventHandler ConnectionFailed;

        public bool IsConnected
        {
            get { return Singleton<GooglePlayConnection>.HasInstance && Singleton<GooglePlayConnection>.Instance.IsConnected; }
        }

        public void Connect()
        {
            if (IsConnected)
            {
                Raise(Connected);
                return;
            }

            // Removing before adding keeps exactly one subscription when Connect runs again before
            // a result arrives, so one plugin result raises one event.
            GooglePlayConnection.ActionConnectionResultReceived -= GooglePlayConnection_ActionConnectionResultReceived;
            GooglePlayConnection.ActionConnectionResultReceived += GooglePlayConnection_ActionConnectionResultReceived;
            Singleton<GooglePlayConnection>.Instance.Connect();
        }

        private void GooglePlayConnection_ActionConnectionResultReceived(GooglePlayConnectionResult result)
        {
            // Unsubscribes so a later connection result from the plugin, not started by Connect,
            // raises nothing here.
            GooglePlayConnection.ActionConnectionResultReceived -= GooglePlayConnection_ActionConnectionResultReceived;
            Raise(result.IsSuccess ? Connected : ConnectionFailed);
        }

        private void Raise(EventHandler handler)
        {
            // An event with no subscribers is null, and raising it is skipped.
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
