/*
 * Exposes a calendar date as separate integer year, month and day values.
 */
namespace GameState.Models.CurrentDate {
	public interface IDate {
		int Year { get; }
		int Month { get; }
		int Day { get; }
	}
}
