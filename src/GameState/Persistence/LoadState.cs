/*
 * Loader phases, including the choices between cloud and local saves and the cloud-conflict state.
 */
namespace GameState.Persistence {
	public enum LoadState {
		Idle,
		Loading,
		UseCloudDecision,
		LocalVsCloudDecision,
		CloudConflict
	}
}
