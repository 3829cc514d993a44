/*
 * The three notification kinds, matching the notifier's daily, reminder and calendar setters.
 */
namespace GameState.Notifications {
	public enum NotificationType {
		Daily,
		Reminder,
		Calendar
	}
}
