/*
 * Shared data for a scheduled notification: its timing, the localization ID of its message and an
 * optional prerequisite. Setup must run before a notifier accepts the notification, because Setup
 * assigns the ID and the localized text and then sets IsSetup.
 */
using System;
using SA.Common.Util;
using UnityEngine;

namespace GameState.Notifications
{
    [Serializable]
    public abstract class NotificationBase
    {
        public string MessageLocID;

        public NotificationPrerequisite Prerequisite;

        public int Hour;
        public int Minute;

        public bool IsSetup
        {
            get;
            private set;
        }

        public int ID
        {
            get;
            protected set;
        }

        public string LocalizedTitle
        {
            get;
            protected set;
        }

        public string LocalizedMessage
        {
            get;
            protected set;
        }

        public abstract NotificationType Type
        {
            get;
        }

        /// <summary>
        /// Each call draws a fresh ID from IdFactory, so setting up again gives the notification a
        /// new ID.
        /// </summary>
        public void Setup(string title)
        {
            this.ID = IdFactory.NextId;
            this.LocalizedTitle = this.Localize(title);
            this.LocalizedMessage = this.Localize(MessageLocID);

            this.IsSetup = true;
        }

        private string Localize(string locID)
        {
            // Without a LocalizationManager, the raw ID is used as the text.
            if (LocalizationManager.Instance == null)
            {
                return locID;
            }

            return LocalizationManager.Instance.Translate(locID);
        }
    }
}
