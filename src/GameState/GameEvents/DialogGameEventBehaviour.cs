/*
 * Queues a localized popup message when the event runs, unless a development flag disables
 * tutorial messages, the player is in a final kill, or the tutorial manager reports that the
 * tutorial did not advance. The message ID comes from the Android-specific field and falls back to
 * DialogText_BabelID when that is empty. For the three tutorial dialog types, deciding whether to
 * show the dialog also drives the tutorial manager: TutorialStart may start it, all three try to
 * advance it, and TutorialComplete may complete it.
 */
using GameState.Models;
using UnityEngine;

namespace GameState.GameEvents {
    public class DialogGameEventBehaviour : GameEventBehaviourBase {
        public enum DialogType {
            Story = 0,
            TutorialStart = 1,
            Tutorial = 2,
            TutorialComplete = 3
        }
        public DialogType           Type;
        public string               DialogText_BabelID;
        public string               DialogText_BabelID_IOS;
        public string               DialogText_BabelID_Android;
        public string               DialogText_BabelID_Steam;
        public string               ConfirmText_BabelID;
        public UIMotherMessagePopup.Emote MessageEmote;
        public UIMotherMessagePopup.Emote ConfirmEmote;

        protected override void Run() {
            ShowDialog();
        }
        /// <summary>
        /// Returns the Android-specific ID as the platform message; GetMessage treats an empty or
        /// null result as "no platform override".
        /// </summary>
        private string GetPlatformSpecificMessage() {
            return DialogText_BabelID_Android;
        }
        private string GetMessage() {
            string platformMessage = GetPlatformSpecificMessage();
            // Falls back to the generic ID, so a dialog with no Android ID still shows
            // DialogText_BabelID.
            string dialog = string.IsNullOrEmpty(platformMessage)
                          ? DialogText_BabelID
                          : platformMessage;

            return dialog;
        }
        protected virtual void ShowDialog() {
            if (GameStateBehaviour.DevelopmentUseOnlyMuthafuckas != null
                && GameStateBehaviour.DevelopmentUseOnlyMuthafuckas.DisableTutorialMessages) {
                return;
            }

            // No dialog is queued while the player's final kill is in progress.
            if (MapBehaviour.Instance.Player._finalKillState._isFinalKill) {
                return;
            }

            // Called before the message check, so the tutorial manager is advanced even when the
            // dialog later turns out to have no text.
            if (TutorialManagerSaysSkip()) {
                return;
            }

            string message = GetMessage();
            // If both the platform ID and the generic ID are empty, nothing is queued.
            if (string.IsNullOrEmpty(message)) {
                return;
            }

            UIManager._instance._motherMessagePopup.QueueMessage(message,
                                                                 MessageEmote,
                                                                 ConfirmText_BabelID,
                                                                 ConfirmEmote,
                                                                 true,
                                                                 DismissDialogCallback);
        }
        void DismissDialogCallback(UIMotherMessagePopup.Message message, UIMotherMessagePopup.Message.DismissState dismissState) {
        }
        
        /// <summary>
        /// Returns true when the dialog should be skipped; Story dialogs are never skipped here and
        /// never touch F13TutorialManager.
        /// </summary>
        private bool TutorialManagerSaysSkip() {
            if (Type != DialogType.Tutorial 
             && Type != DialogType.TutorialStart 
             && Type != DialogType.TutorialComplete) {
                return false;
            }

            if (Type == DialogType.TutorialStart) {
                F13TutorialManager.MaybeStartTutorial();
            }
            
            // Every tutorial type tries to advance; the dialog shows only if this returns true.
            // Example: TutorialStart calls MaybeStartTutorial, then MaybeAdvanceTutorial, and a
            // false result skips the dialog.
            bool tutorialAdvanced = F13TutorialManager.MaybeAdvanceTutorial();
            bool skipDialog = !tutorialAdvanced;

            // Completion runs after the advance attempt and whether or not the dialog is skipped.
            if (Type == DialogType.TutorialComplete) {
                F13TutorialManager.MaybeCompleteTutorial();
            }

            
            return skipDialog;
        }
    }
}
