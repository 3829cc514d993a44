/*
 * Base for platform notifiers: each public INotifier call checks its input and then hands off to a
 * matching protected Do method that subclasses implement. Notifications must be non-null and set
 * up, permission callbacks must be non-null, and IDs for cancellation must be positive; otherwise
 * an exception is thrown before the subclass is reached.
 */
using System;
using GameState.Interfaces;

namespace GameState.Notifications
{
    public abstract class NotifierBase : INotifier
    {
        public abstract bool RequiresPermission
        {
            get;
        }

        public void AskForPermission(Action<bool> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("Permission callback is null");
            }

            this.DoAskForPermission(callback);
        }

        /// <summary>
        /// Every Set method runs the same readiness check before the platform-specific work.
        /// </summary>
        public void SetDailyNotification(DailyNotification notification)
        {
            this.CheckNotificationReady(notification);
            this.DoSetDailyNotification(notification);
        }

        public void SetReminderNotification(ReminderNotification notification)
        {
            this.CheckNotificationReady(notification);
            this.DoSetReminderNotification(notification);
        }

        public void SetCalendarNotification(CalendarNotification notification)
        {
            this.CheckNotificationReady(notification);
            this.DoSetCalendarNotification(notification);
        }

        public void CancelNotifiation(int notificationID)
        {
            if (notificationID <= 0)
            {
                throw new ArgumentOutOfRangeException("Notification ID is zero or negative");
            }

            this.DoCancelNotification(notificationID);
        }

        /// <summary>
        /// Cancelling everything has no checks, so subclasses implement it directly.
        /// </summary>
        public abstract void CancelAllNotifications();

        protected abstract void DoAskForPermission(Action<bool> callback);

        protected abstract void DoSetDailyNotification(DailyNotification notification);

        protected abstract void DoSetReminderNotification(ReminderNotification notification);

        protected abstract void DoSetCalendarNotification(CalendarNotification notification);

        protected abstract void DoCancelNotification(int notificationID);

        /// <summary>
        /// A notification that skipped NotificationBase.Setup has no ID or localized text yet, so
        /// it is refused here.
        /// </summary>
        private void CheckNotificationReady(NotificationBase notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException("Notification is null");
            }

            if (notification.IsSetup == false)
            {
                throw new Exception("Notification is not setup");
            }
        }
    }
}
