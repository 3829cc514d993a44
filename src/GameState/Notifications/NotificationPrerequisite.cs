/*
 * Conditions a notification can depend on; values start at 1, so a zero value matches no member.
 */
namespace GameState.Notifications {
	public enum NotificationPrerequisite {
		None = 1,
		DailyDeathCompleted = 2
	}
}
