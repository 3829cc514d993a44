namespace GameState.Models.Products
{
    /// <summary>
    /// A product that can be bought again and again.
    /// </summary>
    public abstract class ConsumableProductModel : ProductModelBase
    {
        public override ProductType ProductType
        {
            get { return ProductType.Consumable; }
        }
    }
}
