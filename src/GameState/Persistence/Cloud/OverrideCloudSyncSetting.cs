/*
 * Whether cloud sync follows the settings value or is forced on or off; the default follows
 * settings.
 */
namespace GameState.Persistence.Cloud {
	public enum OverrideCloudSyncSetting {
		UseSettingsValue,
		ForceEnabled,
		ForceDisabled
	}
}
