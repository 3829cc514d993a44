/*
 * Declares a local-notification scheduler. Callers check RequiresPermission and may request
 * permission through a bool callback. They then set daily, reminder or calendar notifications, and
 * can cancel one by integer ID or cancel all.
 */
using System;
using GameState.Notifications;

namespace GameState.Interfaces {
	public interface INotifier {
		bool RequiresPermission { get; }

		void AskForPermission( Action< bool > callback );

		void SetDailyNotification( DailyNotification notification );

		void SetReminderNotification( ReminderNotification notification );

		void SetCalendarNotification( CalendarNotification notification );
		
		void CancelNotifiation( int notificationID );
		
		void CancelAllNotifications();
	}
}
