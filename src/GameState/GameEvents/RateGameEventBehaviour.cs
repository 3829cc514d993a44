using GameState.CloudServices;
using UnityEngine;

namespace GameState.GameEvents
{
    /// <summary>
    /// Asks the player to rate the app when the event runs and the stored rating choice is still
    /// Pending. The popup has confirm and dismiss buttons; only a confirm click opens a review
    /// request through GoogleAppReview, with a translated title and message. The review result sets
    /// the game's "Rated" flag for Rated or Declined and is always passed on to the game's
    /// UpdateRatingChoice.
    /// </summary>
    public class RateGameEventBehaviour : GameEventBehaviourBase {
        /// <summary>
        /// Per-store message IDs; the message is chosen by GetPlatformSpecificMessageLocID.
        /// </summary>
        public string               AppleMessageText_LocID;
        public string               GoogleMessageText_LocID;
        public UIMotherMessagePopup.Emote MessageEmote;
        /// <summary>
        /// Space only adds inspector spacing between the groups of button fields.
        /// </summary>
        [Space(10)]
        public string               ConfirmText_BabelID;
        public UIMotherMessagePopup.Emote ConfirmEmote;
        [Space(10)]
        public string               DismissText_BabelID;
        public UIMotherMessagePopup.Emote DismissEmote;
        [Space(10)]
        public string               ReviewPopupTitle_BabelID;
        public string               ReviewPopupMessage_BabelID;

        /// <summary>
        /// Only a Pending choice leads to the popup, so a choice stored through UpdateRatingChoice
        /// as anything else keeps it hidden.
        /// </summary>
        protected override void Run() {
            if (GameStateBehaviour.Instance != null
             && GameStateBehaviour.Instance.AppRatingChoice == AppRatingChoice.Pending) {
                ShowDialog();
            }
        }
        /// <summary>
        /// The DisableTutorialMessages flag suppresses this prompt too.
        /// </summary>
        protected virtual void ShowDialog() {
            if (GameStateBehaviour.DevelopmentUseOnlyMuthafuckas != null
                && GameStateBehaviour.DevelopmentUseOnlyMuthafuckas.DisableTutorialMessages) {
                return;
            }

            string messageLocID = GetPlatformSpecificMessageLocID();

            // Uses the overload with both a confirm and a dismiss button.
            UIManager._instance._motherMessagePopup.QueueMessage(messageLocID,
                                                                 MessageEmote,
                                                                 ConfirmText_BabelID,
                                                                 ConfirmEmote,
                                                                 DismissText_BabelID,
                                                                 DismissEmote,
                                                                 true,
                                                                 DismissDialogCallback);
        }
        /// <summary>
        /// Any dismiss state other than ConfirmClicked ends the flow with no review request and no
        /// change to the rating choice.
        /// </summary>
        void DismissDialogCallback(UIMotherMessagePopup.Message message,
                                   UIMotherMessagePopup.Message.DismissState dismissState) {
            if (dismissState == UIMotherMessagePopup.Message.DismissState.ConfirmClicked) {
                GoogleAppReview reviewRequest = new GoogleAppReview();
                // Both texts are translated from their BabelIDs before being handed to the review
                // request.
                string reviewTitle       = LocalizationManager.Instance.Translate(ReviewPopupTitle_BabelID);
                string reviewMessage     = LocalizationManager.Instance.Translate(ReviewPopupMessage_BabelID);
                reviewRequest.RequestReview(reviewTitle,
                                            reviewMessage,
                                            ReviewRequestCallback);
            }
        }
        /// <summary>
        /// Runs when the review request reports the player's choice.
        /// </summary>
        private void ReviewRequestCallback(AppRatingChoice choice) {
            Debug.Log("--> App rating choice: " + choice.ToString());

            string isRatedFlag = "Rated";

            // Rated stores true and Declined stores false; any other choice leaves the flag
            // untouched.
            switch (choice) {
                case AppRatingChoice.Rated:
                    _gameEventModel.Level.Game.Flags[isRatedFlag] = true;
                    break;
                case AppRatingChoice.Declined:
                    _gameEventModel.Level.Game.Flags[isRatedFlag] = false;
                    break;
            }

            // Called for every choice, including those that leave the flag alone.
            _gameEventModel.Level.Game.UpdateRatingChoice(choice);
        }

        /// <summary>
        /// Returns the Google message ID as the message for this popup.
        /// </summary>
        private string GetPlatformSpecificMessageLocID() {
            return GoogleMessageText_LocID;
        }
    }
}
