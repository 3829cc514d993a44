/*
 * Base for sellable products owned by a store model. Configure reads the product config, takes the
 * parent as the StoreModel and resets the provisioned count. PrepareForSale later attaches store
 * metadata and marks the product sellable. Provision runs the subclass's DoProductProvisioning and
 * counts how many times content was granted. Only the ID and that count are persisted.
 */
using System;
using GameState.Persistence.Models;

namespace GameState.Models.Products
{
    public abstract class ProductModelBase : ModelBase
    {
        #region Properties
        public abstract ProductType ProductType { get; }
        public StoreModel Store { get; protected set; }
        public bool ReadyToSell { get; protected set; }
        public ProductMetadata Metadata { get; protected set; }
        #endregion

        #region Fields
        protected Config.Store.ProductConfigBase _productConfig;
        #endregion

        protected ProductModelBase() {}

        public string StoreSKU { get; protected set; }
        public int QuantityProvisioned { get; private set; }

        /// <summary>
        /// Requires Configure to have run and metadata whose SKU equals the configured StoreSKU; a
        /// null metadata throws NullReferenceException on the SKU comparison. ReadyToSell becomes
        /// true only here.
        /// </summary>
        public void PrepareForSale(ProductMetadata metadata)
        {
            if (!IsConfigured)
            {
                throw new Exception("Cannot set product metadata before configuring");
            }

            if (metadata.StoreSKU != StoreSKU)
            {
                throw new ArgumentException("SKU on product metadata does not match the product model's SKU");
            }

            Metadata = metadata;
            ReadyToSell = true;
        }

        protected abstract object DoProductProvisioning(bool isRestoring = false);
        /// <summary>
        /// The count rises by one per call, after the subclass returns; setSaveFlag sets the game's
        /// save flag, reached through Store, so Configure must have run first.
        /// </summary>
        public object Provision(bool setSaveFlag = true, bool isRestoring = false)
        {
            object provisionResult = DoProductProvisioning(isRestoring);
            QuantityProvisioned += 1;

            if (setSaveFlag) 
            {
                Store.Game.SetSaveFlag();
            }

            return provisionResult;
        }

        protected override void Configure(Config.ConfigBase config, ModelBase parent, int? setIndex)
        {
            base.Configure(config, parent, setIndex);

            _productConfig = (Config.Store.ProductConfigBase)config;
            Store = (StoreModel)Parent;

            StoreSKU = _productConfig.StoreSKU;
            QuantityProvisioned = 0;
        }

        public override PersistableObjectBase ToPersistableObject()
        {
            return new PersistProduct
            {
                ID = ID,
                QuantityProvisioned = QuantityProvisioned
            };
        }

        /// <summary>
        /// Restores only the count; SKU and Store still come from Configure, which must run before
        /// this.
        /// </summary>
        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            PersistProduct product = (PersistProduct)persistableObject;
            QuantityProvisioned = product.QuantityProvisioned;
        }

        protected void Unprovision()
        {
            QuantityProvisioned = 0;
        }
    }
}
