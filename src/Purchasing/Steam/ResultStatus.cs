/*
 * Two-value success or error status under the Steam purchasing namespace.
 */
namespace Purchasing.Steam {
	public enum ResultStatus {
		SUCCESS,
		ERROR
	}
}
