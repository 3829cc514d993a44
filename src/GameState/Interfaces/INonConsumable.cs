/*
 * Describes a one-time purchasable item: its ID, whether it needs buying and whether it is owned,
 * plus calls for after a purchase or restore and for revocation.
 */
namespace GameState.Interfaces {
	public interface INonConsumable {
		string ID { get; }
		bool RequiresPurchase { get; }
		bool IsPurchased { get; }

		void AfterPurchase( bool isRestoring = false );

		void RevokePurchase();
	}
}
