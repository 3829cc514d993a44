/*
 * A notification repeated daily at Hour and Minute that first fires StartAfterDays days after
 * today's midnight.
 */
namespace GameState.Notifications
{
    using System;
    using UnityEngine;

    [Serializable]
    public class DailyNotification : NotificationBase
    {
        [Header("iOS schedules a notification for each day, with a max of 64 total for the whole game. Android will ignore this parameter and schedule every day.")]
        public int RepeatForDays;

        public int StartAfterDays
        {
            get;
            protected set;
        }

        public override NotificationType Type
        {
            get { return NotificationType.Daily; }
        }

        /// <summary>
        /// Rejects negative counts with ArgumentException; 0 means today and 1 means tomorrow. The
        /// scheduler sets this just before scheduling, based on the daily game state.
        /// </summary>
        public void SetStartAfterDays(int numDays)
        {
            if (numDays < 0)
            {
                throw new ArgumentException("NumDays cannot be negative");
            }

            this.StartAfterDays = numDays;
        }
    }
}
