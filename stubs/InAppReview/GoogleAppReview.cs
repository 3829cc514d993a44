// Stand-in for Google Play's in-app review card. It calls back with the game's own AppRatingChoice, so it
// is compiled into the game (src/Game.csproj links it), not into Stubs.
using System;
using GameState.CloudServices;
using UnityEngine;

namespace GameState.GameEvents
{
    /// <summary>
    /// Google Play's in-app review. Play shows its own review card and never says whether the player
    /// rated, so a request that was made answers Rated. No review plug-in is present here, so the
    /// request is logged in its place.
    /// </summary>
    public class GoogleAppReview
    {
        public void RequestReview(string reviewTitle, string reviewMessage, Action<AppRatingChoice> reviewRequestCallback)
        {
            Debug.Log("GoogleAppReview: review requested (" + reviewTitle + ": " + reviewMessage + ")");
            reviewRequestCallback(AppRatingChoice.Rated);
        }
    }
}
