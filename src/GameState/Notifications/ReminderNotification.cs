/*
 * A one-time notification set AfterDays after today's midnight, at the inherited Hour and Minute.
 */
using System;

namespace GameState.Notifications
{
    [Serializable]
    public class ReminderNotification : NotificationBase
    {
        public int AfterDays;

        public override NotificationType Type
        {
            get { return NotificationType.Reminder; }
        }
    }
}
