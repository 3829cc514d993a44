/*
 * Schedules local notifications on Android through the AndroidNotificationManager plugin and
 * applies an AndroidNotificationStyle's vibration, icon and sound to each one. Daily, reminder and
 * calendar requests each turn their timing fields into a delay in whole seconds from now, and any
 * request whose time has already passed is dropped. Daily notifications repeat every 24 hours,
 * while reminders and calendar entries fire once. BuildNotification builds all of them with the
 * notification's own ID.
 */
namespace GameState.Notifications
{
    using GameState.Notifications.Styles;
    using SA.Common.Pattern;
    using System;
    using UnityEngine;

    public class AndroidNotifier : NotifierBase
    {
        private AndroidNotificationStyle _style;

        /// <summary>
        /// A style is required because BuildNotification reads it for every notification.
        /// </summary>
        public AndroidNotifier(AndroidNotificationStyle style)
            : base()
        {
            if (style == null)
            {
                throw new ArgumentNullException("Android Notification Style is null");
            }

            this._style = style;
        }

        public override bool RequiresPermission
        {
            get { return false; }
        }

        public override void CancelAllNotifications()
        {
            AndroidNotificationManager.Instance.CancelAllLocalNotifications();
        }

        /// <summary>
        /// No permission is asked; the callback receives true synchronously.
        /// </summary>
        protected override void DoAskForPermission(Action<bool> callback)
        {
            callback(true);
        }

        protected override void DoSetDailyNotification(DailyNotification notification)
        {
            var localTimeNow = DateTime.Now;
            // The time is counted from today's local midnight, not from now. For example, at 14:30
            // with StartAfterDays 1, Hour 9 and Minute 0, the target is 09:00 tomorrow and
            // timeUntil is 66600 seconds; with StartAfterDays 0 it would be 09:00 today, the delay
            // is negative, and nothing is scheduled.
            var notificationTime = localTimeNow.Date
                .AddDays(notification.StartAfterDays)
                .AddHours(notification.Hour)
                .AddMinutes(notification.Minute);
            
            // The cast truncates any fraction of a second.
            var timeUntil = (int)(notificationTime - localTimeNow).TotalSeconds;

            if (timeUntil <= 0)
            {
                return;
            }

            // Creating the plugin notification.
            var notif = this.BuildNotification(timeUntil, notification);
            notif.SetRepeating(true);
            var oneDaySeconds = 86400;
            // 86400 seconds is one day, so the notification repeats at the same clock time after
            // it first fires.
            notif.SetRepeatDelay(oneDaySeconds);
            notif.ShowIfAppIsForeground(true);

            UnityEngine.Debug.Log(string.Format("Daily notification set starting {0}, ({1} seconds from now)", notificationTime.ToString(), timeUntil));

            AndroidNotificationManager.Instance.ScheduleLocalNotification(notif);
        }

        protected override void DoSetReminderNotification(ReminderNotification notification)
        {
            var localTimeNow = DateTime.Now;
            // Uses the same midnight-based arithmetic as the daily case, but the notification is
            // scheduled once.
            var notificationTime = localTimeNow.Date
                .AddDays(notification.AfterDays)
                .AddHours(notification.Hour)
                .AddMinutes(notification.Minute);

            var timeUntil = (int)(notificationTime - localTimeNow).TotalSeconds;

            if (timeUntil <= 0)
            {
                return;
            }

            UnityEngine.Debug.Log(string.Format("Reminder notification set for {0}, ({1} seconds from now)", notificationTime.ToString(), timeUntil));
            this.ScheduleOneTimeNotification(timeUntil, notification);
        }

        protected override void DoSetCalendarNotification(CalendarNotification notification)
        {
            var localTimeNow = DateTime.Now;
            // The date is read as local time; impossible values such as Month 13 make the DateTime
            // constructor throw ArgumentOutOfRangeException.
            var notificationTime = new DateTime(notification.Year, notification.Month, notification.Day, notification.Hour, notification.Minute, 0);

            var timeUntil = notificationTime - localTimeNow;
            if (timeUntil.TotalSeconds < 0)
            {
                return;
            }

            UnityEngine.Debug.Log(string.Format("Calendar notification set for {0}, ({1} seconds from now)", notificationTime.ToString(), timeUntil.TotalSeconds));
            this.ScheduleOneTimeNotification((int)timeUntil.TotalSeconds, notification);
        }

        protected override void DoCancelNotification(int notificationID)
        {
            AndroidNotificationManager.Instance.CancelLocalNotification(notificationID, true); 
        }

        private void ScheduleOneTimeNotification(int secondsToTriggerTime, NotificationBase notification)
        {
            var notif = this.BuildNotification(secondsToTriggerTime, notification);
            notif.SetRepeating(false);

            AndroidNotificationManager.Instance.ScheduleLocalNotification(notif);
        }

        private AndroidNotificationBuilder BuildNotification(int secondsToTriggerTime, NotificationBase notification)
        {
            var notif = new AndroidNotificationBuilder(notification.ID, notification.LocalizedTitle, notification.LocalizedMessage, secondsToTriggerTime);
            notif.SetVibration(this._style.Vibrate);

            // The plugin takes resource names rather than assets, so only the asset's name is
            // passed, and a missing or unnamed asset leaves the setting untouched.
            if (this._style.Icon != null && string.IsNullOrEmpty(this._style.Icon.name) == false)
            {
                notif.SetIconName(this._style.Icon.name);
            }

            if (this._style.Sound != null && string.IsNullOrEmpty(this._style.Sound.name) == false)
            {
                notif.SetSoundName(this._style.Sound.name);
            }

            notif.ShowIfAppIsForeground(true);

            return notif;
        }

    }
}
