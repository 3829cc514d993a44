/*
 * Purchase status, with Unknown as a third answer beside purchased and not purchased.
 */
namespace Purchasing {
	public enum PurchaseStatus {
		NotPurchased,
		Purchased,
		Unknown
	}
}
