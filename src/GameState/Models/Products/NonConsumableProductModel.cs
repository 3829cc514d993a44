using GameState.Interfaces;

namespace GameState.Models.Products
{
    /// <summary>
    /// A product bought once that unlocks its content: an episode, a character or a DLC pack.
    /// </summary>
    public abstract class NonConsumableProductModel : ProductModelBase
    {
        public override ProductType ProductType
        {
            get { return ProductType.NonConsumable; }
        }

        public abstract INonConsumable Content { get; }

        public void RevokePurchase()
        {
            Content.RevokePurchase();
            Unprovision();
        }

        protected override object DoProductProvisioning(bool isRestoring = false)
        {
            Content.AfterPurchase(isRestoring);
            return Content;
        }
    }
}
