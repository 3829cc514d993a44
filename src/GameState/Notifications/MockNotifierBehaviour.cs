/*
 * An INotifier that schedules and cancels nothing. AskForPermission answers synchronously with the
 * GrantPermission value set on the component, and RequiresPermission always reports false.
 */
using System;
using GameState.Interfaces;
using UnityEngine;

namespace GameState.Notifications
{
    public class MockNotifierBehaviour : MonoBehaviour, INotifier
    {
        public bool GrantPermission;

        public bool RequiresPermission
        {
            get { return false; }
        }

        public void AskForPermission(Action<bool> callback)
        {
            // Invokes the callback directly, so a null callback throws NullReferenceException.
            callback(GrantPermission);
        }

        public void SetDailyNotification(DailyNotification notification)
        {

        }

        public void SetReminderNotification(ReminderNotification notification)
        {

        }

        public void SetCalendarNotification(CalendarNotification notification)
        {

        }

        public void CancelNotifiation(int notificationID)
        {

        }

        public void CancelAllNotifications()
        {

        }
    }
}
