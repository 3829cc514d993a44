/*
 * A one-time notification at a fixed local date, which combines Year, Month and Day with the
 * inherited Hour and Minute.
 */
using System;

namespace GameState.Notifications
{
    [Serializable]
    public class CalendarNotification : NotificationBase
    {
        public int Year;
        public int Month;
        public int Day;

        public override NotificationType Type
        {
            get { return NotificationType.Calendar; }
        }
    }
}
