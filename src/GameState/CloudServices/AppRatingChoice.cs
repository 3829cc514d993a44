/*
 * Enumerates the three recorded outcomes of an app-rating prompt; Pending is the enum's default
 * value.
 */
namespace GameState.CloudServices {
	public enum AppRatingChoice {
		Pending,
		Rated,
		Declined
	}
}
