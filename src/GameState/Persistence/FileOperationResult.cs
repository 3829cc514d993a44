/*
 * Outcome of a file operation, with Pending as the default value before a result is set.
 */
namespace GameState.Persistence {
	public enum FileOperationResult {
		Pending,
		FileNotFound,
		Success,
		Error
	}
}
