/*
 * Unity component that holds the notifications set in the inspector and schedules the ones whose
 * prerequisites the game state meets. Init must be called with the GameModel first; until then,
 * every public method returns without acting. Each ScheduleNotifications call cancels everything
 * already scheduled, then sets up each qualifying notification and hands it to the notifier method
 * for its type, so calling it repeatedly replaces the schedule rather than adding to it. The
 * notifier created is always an AndroidNotifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameState.Interfaces;
using GameState.Models;
using GameState.Notifications.Styles;
using GameState.Services;
using SA.Common.Util;
using UnityEngine;

namespace GameState.Notifications
{
    public class NotificationSchedulerBehaviour : MonoBehaviour
    {
        public MockNotifierBehaviour MockNotifier;

        public string NotificationTitle;

        public iOSNotificationStyle iOSStyle;
        public AndroidNotificationStyle AndroidStyle;

        [Space(15)]
        public DailyNotification[] DailyNotifications;
        public ReminderNotification[] ReminderNotifications;
        public CalendarNotification[] CalendarNotifications;

        private INotifier _notifier;
        private List<NotificationBase> _allNotifications;
        private GameModel _gameModel;

        public bool IsInitialized
        {
            get;
            private set;
        }

        public void Init(GameModel gameModel)
        {
            if (gameModel == null)
            {
                throw new ArgumentNullException("GameModel is null");
            }

            this._gameModel = gameModel;

            // All three arrays must be non-null, because AddRange throws ArgumentNullException on
            // null.
            _allNotifications = new List<NotificationBase>();
            _allNotifications.AddRange(DailyNotifications);
            _allNotifications.AddRange(ReminderNotifications);
            _allNotifications.AddRange(CalendarNotifications);

            Func<int, int, bool> assertTimeOfDayValid = (h, m) => h >= 0 && h <= 23 && m >= 0 && m < 60;
            _allNotifications.ForEach(n => assertTimeOfDayValid(n.Hour, n.Minute));

            // Throws if AndroidStyle is unassigned, and does so before IsInitialized is set.
            this._notifier = new AndroidNotifier(this.AndroidStyle);

            IsInitialized = true;
        }

        public void ScheduleNotifications()
        {
            if (!this.IsInitialized)
            {
                return;
            }

            // Setup localizes text, so scheduling waits until the LocalizationManager exists;
            // nothing is cancelled in that case.
            if (LocalizationManager.Instance == null)
            {
                UnityEngine.Debug.Log("NotificationScheduler: Could not schedule notifications because the LocalizationManager is not ready");
                return;
            }

            // cancel scheduled notifications
            _notifier.CancelAllNotifications();

            if (_allNotifications.Count == 0)
            {
                return;
            }

            // set valid notifications
            var validNotifications = this._allNotifications.Where(n => this.CheckNotificationPrerequisite(this._gameModel, n));

            foreach (var notification in validNotifications)
            {
                // Setup runs on every schedule, so each notification gets a new ID each time.
                notification.Setup(NotificationTitle);

                switch (notification.Type)
                {
                    case NotificationType.Daily:
                        _notifier.SetDailyNotification(notification as DailyNotification);
                        break;
                    case NotificationType.Reminder:
                        _notifier.SetReminderNotification(notification as ReminderNotification);
                        break;
                    case NotificationType.Calendar:
                        _notifier.SetCalendarNotification(notification as CalendarNotification);
                        break;
                    default:
                        throw new Exception("No handler for notification type " + notification.Type);
                }
            }

            UnityEngine.Debug.Log(string.Format("NotificationScheduler: Scheduled {0} notifications", this._allNotifications.Count));
        }

        public void AskPermission(Action<bool> callback)
        {
            UnityEngine.Debug.Log("NotificationScheduler: AskPermission, initialized = " + this.IsInitialized);
            if (!this.IsInitialized)
            {
                return;
            }

            // Wraps the caller's callback so the result is logged first; when the scheduler is not
            // initialized, the callback is never called.
            Action<bool> callbackWrapper = (success) =>
                {
                    UnityEngine.Debug.Log("Ask for permission result: " + success);

                    callback(success);
                };

            _notifier.AskForPermission(callbackWrapper);
        }

        public void CancelNotifications()
        {
            if (!this.IsInitialized)
            {
                return;
            }

            _notifier.CancelAllNotifications();
        }

        /// <summary>
        /// Returns whether a notification should be scheduled. DailyDeathCompleted requires the
        /// daily mode to have been won at least once and then sets the start day: if the last win
        /// was today, the notification starts tomorrow, otherwise today. For example, a win earlier
        /// today with Hour 20 means the first alert comes at 20:00 tomorrow. Any prerequisite not
        /// handled here excludes the notification.
        /// </summary>
        private bool CheckNotificationPrerequisite(GameModel gameModel, NotificationBase notification)
        {
            switch (notification.Prerequisite)
            {
                case NotificationPrerequisite.None:
                    return true;
                case NotificationPrerequisite.DailyDeathCompleted:
                    // Set number of days to delay the notification
                    if (gameModel.Daily.EverWon == false)
                    {
                        return false;
                    }

                    var doneForTheDay = gameModel.Daily.LastWin.HasValue && gameModel.Daily.LastWin.Value.Date == DateTime.Now.Date;
                    var numDays = doneForTheDay ? 1 : 0;
                    // This prerequisite works only on daily notifications; on any other type, the
                    // cast throws InvalidCastException.
                    var notif = (DailyNotification)notification;
                    notif.SetStartAfterDays(numDays);

                    return true;
                default:
                    return false;
            }
        }

        private void Awake()
        {
        }
    }
}
