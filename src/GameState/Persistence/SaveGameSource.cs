/*
 * Whether a save game came from local storage or from the cloud.
 */
namespace GameState.Persistence {
	public enum SaveGameSource {
		Local,
		Cloud
	}
}
