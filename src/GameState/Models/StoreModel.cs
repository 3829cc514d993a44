/*
 * Sells game content through an in-app purchase service and keeps the record of what has been
 * granted. Configure builds the product child models from the store config; Initialize then
 * subscribes to the purchaser's events and hands it each SKU's product type and each DLC pack's
 * content SKUs. The initialization-success handler attaches store metadata to products and
 * re-grants owned SKUs. At most one store-initiated purchase is pending at a time; the purchase
 * success and failure handlers resolve it, while successes arriving with nothing pending are
 * provisioned by SKU. Weapon content from packs is queued for later pickup, and provisioned counts
 * plus sold weapon IDs are persisted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameState.Interfaces;
using GameState.Persistence.Models;
using Products = GameState.Models.Products;

namespace GameState.Models
{
    public class StoreModel : ModelBase
    {
        #region Fields
        Config.Store.StoreConfig _storeConfig;

        Interfaces.IPurchaser _iapPurchaser;
        /// <summary>
        /// The single pending purchase started by PurchaseProduct; non-null means a purchase is in
        /// progress, and the purchaser's success or failure handler clears it.
        /// </summary>
        Purchase _storeInitiatedPurchase;
        /// <summary>
        /// Weapons recorded by SoldWeapons or restored from save; persisted as their IDs.
        /// </summary>
        List<WeaponModel> _soldWeapons;
        /// <summary>
        /// First-in, first-out store of provisioned weapon content waiting for
        /// GetQueuedConsumablePurchaseItems; filled by the purchase-success handler and by
        /// TryVerifyDLCPurchases.
        /// </summary>
        Queue<object> _queuedConsumablePurchases;
        #endregion

        #region Properties
        public GameModel Game { get; protected set; }
        public bool IsInitialized { get; protected set; }
        public Products.NonConsumableProductModel[] NonConsumableProducts { get; protected set; }
        public Products.ConsumableProductModel[] ConsumableProducts { get; protected set; }
        /// <summary>
        /// Stays null when the config lists no DLC packs, unlike the other product arrays, which
        /// are empty in that case.
        /// </summary>
        public Products.DLCPackProductModel[] DLCPackProducts { get; protected set; }
        /// <summary>
        /// Consumables first, then non-consumables in episode, character and DLC pack order, as
        /// built in Configure.
        /// </summary>
        public Products.ProductModelBase[] AllProducts { get; protected set; }
        #endregion

        public StoreModel() { }

        /// <summary>
        /// Must follow Configure, since InitializeIAPPurchaser reads AllProducts. The handlers are
        /// attached before the purchaser is initialized so that success or failure raised during
        /// that call is still handled.
        /// </summary>
        public void Initialize(Interfaces.IPurchaser iapPurchaser)
        {
            if (!IsConfigured)
            {
                throw new Exception("Cannot initialize store model before it is configured");
            }

            if (iapPurchaser == null)
            {
                throw new ArgumentNullException("IAP Purchaser is null");
            }

            _iapPurchaser = iapPurchaser;
            _iapPurchaser.IAP_InitializationSuccess += OnIAP_InitializationSuccess;
            _iapPurchaser.IAP_InitializationFailed += OnIAP_InitializationFailed;
            _iapPurchaser.IAP_PurchaseFailed += OnIAP_PurchaseFailed;
            _iapPurchaser.IAP_PurchaseSuccess += OnIAP_PurchaseSuccess;

            InitializeIAPPurchaser();
        }

        /// <summary>
        /// _iapPurchaser is only set by Initialize, so that must have run. Answers false at once
        /// when the store is not configured or the purchaser is not ready; otherwise the purchaser
        /// owns the callback. While a store-initiated purchase is pending the call returns without
        /// invoking the callback at all.
        /// </summary>
        public void RestorePurchases(Action<bool> callback)
        {
            if (callback == null)
            {
                throw new Exception("Restore purchases callback is null");
            }

            if (_storeInitiatedPurchase != null)
            {
                // A store-initiated purchase is currently in progress, don't interfere
                return;
            }

            if (!IsConfigured || !_iapPurchaser.IsInitialized)
            {
                callback(false);
                return;
            }

            _iapPurchaser.RestorePurchases(callback);
        }

        /// <summary>
        /// Returns true while any store-initiated purchase is pending, which lets PurchaseProduct
        /// allow one purchase at a time. Throws if the store or purchaser is not ready.
        /// </summary>
        public bool IsPurchaseInProgress(string SKU)
        {
            if (!IsConfigured || !_iapPurchaser.IsInitialized)
            {
                throw new Exception("Cannot check for purchase in progress: store is not configured or IAP Purchaser has not been initialized");
            }

            return _storeInitiatedPurchase != null;
        }

        public void SoldWeapons(IEnumerable<WeaponModel> weaponsInPack)
        {
            _soldWeapons.AddRange(weaponsInPack);
        }

        /// <summary>
        /// An SKU with no consumable product gives null, which PurchaseProduct rejects with
        /// ArgumentNullException.
        /// </summary>
        public void PurchaseWeapons(string sku, Action<object> successCallback, Action failureCallback)
        {
            Products.ConsumableProductModel product = ConsumableProducts.FirstOrDefault(p => p.StoreSKU == sku);
            PurchaseProduct(product, successCallback, failureCallback);
        }

        public void PurchaseEpisode(EpisodeModel episode, Action<object> successCallback, Action failureCallback)
        {
            Products.NonConsumableProductModel product = FindNonConsumableProductModel(episode);
            PurchaseProduct(product, successCallback, failureCallback);
        }

        public void PurchaseCharacter(CharacterModel character, Action<object> successCallback, Action failureCallback)
        {
            // A character that is the default for an episode is sold through that episode's
            // product; any other character needs its own product.
            INonConsumable item = character.DefaultForEpisode != null ? (INonConsumable)character.DefaultForEpisode : character;
            Products.NonConsumableProductModel product = FindNonConsumableProductModel(item);
            PurchaseProduct(product, successCallback, failureCallback);
        }

        public void PurchaseDLCPack(Products.DLCPackProductModel dlcPack, Action<object> successCallback, Action failureCallback)
        {
            PurchaseProduct(dlcPack, successCallback, failureCallback);
        }

        /// <summary>
        /// The debug purchase-state setting overrides the real answer in both directions; otherwise
        /// any provisioned product, purchased episode or purchased character counts.
        /// </summary>
        public bool IsAnyProductPurchased()
        {
            if (GameStateBehaviour.Instance.DebugSettings.PurchaseState == GameSettings.DebugSettingsBundle.ForcedPurchaseState.NoPurchases)
            {
                return false;
            }
            else if (GameStateBehaviour.Instance.DebugSettings.PurchaseState == GameSettings.DebugSettingsBundle.ForcedPurchaseState.Purchases)
            {
                return true;
            }

            bool anyProductsPurchased = AllProducts.Any(p => p.QuantityProvisioned > 0);
            bool anyEpisodesPurchased = Game.AllEpisodes.Any(e => e.IsPurchased) || Game.AllCharacters.Any(c => c.IsPurchased);

            return anyProductsPurchased || anyEpisodesPurchased;
        }

        /// <summary>
        /// Reconciles local purchase state with the purchaser's. DLC packs are provisioned rather
        /// than checked, and their purchaseStatus stays Unknown, so the grant and revoke branches
        /// below never act on them. Other non-consumables are granted when the purchaser says
        /// Purchased but local content is not, and revoked when local content is purchased but the
        /// purchaser says NotPurchased; Unknown leaves them unchanged.
        /// </summary>
        public void TryVerifyDLCPurchases()
        {
            Purchasing.PurchaseStatus purchaseStatus;

            foreach (Products.NonConsumableProductModel nonConsumable in NonConsumableProducts)
            {
                purchaseStatus = Purchasing.PurchaseStatus.Unknown;

                if (nonConsumable is Products.DLCPackProductModel)
                {
                    Products.DLCPackProductModel dlcPack = (Products.DLCPackProductModel)nonConsumable;

                    // This is to cover an edge case where internet was disconnected during a non-restore purchase
                    // and the content was never provisioned. This shouldn't normally happen, but can still happen due to a lag
                    // between the player clicking "Get" and the platform's internet connection verification.
                    if (dlcPack.IsPurchased || dlcPack.DLC.All(dlc => _iapPurchaser.GetDLCPurchaseStatus(nonConsumable.StoreSKU) == Purchasing.PurchaseStatus.Purchased))
                    {
                        // Provision DLC Pack
                        bool isRestoring = false;
                        // Provisioning counts as a restore only when the pack was not already
                        // marked purchased locally.
                        if (!dlcPack.IsPurchased)
                        {
                            isRestoring = true;
                        }

                        object purchasedContent = dlcPack.Provision(true, isRestoring);
                        
                        // Weapon collections inside the pack's result are queued for pickup; other
                        // items in it are left alone.
                        if (purchasedContent is IEnumerable<object>)
                        {
                            foreach(object item in (IEnumerable<object>)purchasedContent)
                            {
                                if (item is IEnumerable<WeaponModel>)
                                {
                                    _queuedConsumablePurchases.Enqueue(item);
                                }
                            }
                        }
                    }
                }
                else
                {
                    purchaseStatus = _iapPurchaser.GetDLCPurchaseStatus(nonConsumable.StoreSKU);
                }
                
                if (!nonConsumable.Content.IsPurchased && purchaseStatus == Purchasing.PurchaseStatus.Purchased)
                {
                    nonConsumable.Content.AfterPurchase(false);
                }
                else if (nonConsumable.Content.IsPurchased && purchaseStatus == Purchasing.PurchaseStatus.NotPurchased)
                {
                    nonConsumable.RevokePurchase();
                }
            }
        }

        public void TryRecordConsumableItems(string[] itemIDs)
        {
            _iapPurchaser.TryRecordConsumableItems(itemIDs);
        }

        public string GetStoreSKUForContent(INonConsumable content)
        {
            // Matches products by content ID; First throws InvalidOperationException when no
            // non-consumable product sells that content.
            string dlcPackStoreSKU = NonConsumableProducts.First(p => p.Content.ID == content.ID).StoreSKU;
            return dlcPackStoreSKU;
        }

        /// <summary>
        /// Hands out queued weapon content one item per call, oldest first, or null when nothing is
        /// queued.
        /// </summary>
        public object GetQueuedConsumablePurchaseItems()
        {
            if (_queuedConsumablePurchases == null || _queuedConsumablePurchases.Count == 0)
            {
                return null;
            }

            return _queuedConsumablePurchases.Dequeue();
        }

        private Products.NonConsumableProductModel FindNonConsumableProductModel(INonConsumable item)
        {
            Products.NonConsumableProductModel product = NonConsumableProducts.FirstOrDefault(e => e.Content == item);
            // Throws rather than returning null, so callers never pass a missing product on to
            // PurchaseProduct.
            if (product == null)
            {
                throw new Exception("Could not find non-consumable product for item: " + item.ID);
            }

            return product;
        }

        /// <summary>
        /// Checks run in order: readiness, then the product, then both callbacks. A call made while
        /// another purchase is pending is dropped without invoking either callback. The outcome
        /// arrives later through OnIAP_PurchaseSuccess or OnIAP_PurchaseFailed, which use the
        /// recorded callbacks.
        /// </summary>
        private void PurchaseProduct(Products.ProductModelBase product, Action<object> successCallback, Action failureCallback)
        {
            if (!IsConfigured || !_iapPurchaser.IsInitialized)
            {
                throw new Exception("Cannot purchase product: store is not configured or IAP Purchaser has not been initialized");
            }

            if (product == null)
            {
                throw new ArgumentNullException("Product is null");
            }

            if (successCallback == null || failureCallback == null)
            {
                throw new ArgumentNullException("Success and/or failure callback is cull");
            }

            bool purchaseInProgress = IsPurchaseInProgress(product.StoreSKU);
            if (purchaseInProgress)
            {
                // A purchase is already in progress, ignore this one
                return;
            }

            Purchase currentPurchase = new Purchase
            {
                Product = product,
                SuccessCallback = successCallback,
                FailureCallback = failureCallback
            };

            // Recorded before BuyProductSKU so that a success or failure raised during that call
            // finds the pending purchase.
            _storeInitiatedPurchase = currentPurchase;
            _iapPurchaser.BuyProductSKU(currentPurchase.Product.StoreSKU);
        }

        private void InitializeIAPPurchaser()
        {
            if (!IsConfigured)
            {
                throw new Exception("Cannot initialize IAP purchaser before configuring the store model");
            }

            // Grouping by SKU keeps only the first product per SKU, so ToDictionary does not throw
            // on shared SKUs; with consumables first in AllProducts, a consumable wins over a
            // non-consumable with the same SKU.
            Dictionary<string, Products.ProductType> productTypes = AllProducts.GroupBy(p => p.StoreSKU).Select(p => p.First()).ToDictionary(p => p.StoreSKU, p => p.ProductType);
            // Maps each DLC pack SKU to the SKUs of the products selling its contents;
            // GetStoreSKUForContent throws if a content item has no product, and ToDictionary
            // throws ArgumentException if two packs share a SKU.
            var dlcPacks = NonConsumableProducts
                                    .OfType<Products.DLCPackProductModel>()
                                    .ToDictionary(k => k.StoreSKU, v => v.DLC.Select(dlc => GetStoreSKUForContent(dlc)).ToArray());

            _iapPurchaser.Initialize(productTypes, dlcPacks);
        }

        public override PersistableObjectBase ToPersistableObject()
        {
            // Only products provisioned at least once are saved; a product absent from the save
            // keeps the zero count Configure gave it.
            PersistProduct[] productPurchases = AllProducts.Where(p => p.QuantityProvisioned > 0).Select(p => new PersistProduct()
            {
                ID = p.ID,
                QuantityProvisioned = p.QuantityProvisioned
            }).ToArray();

            string[] soldWeaponIDs = _soldWeapons.Select(w => w.ID).ToArray();

            return new PersistStore
            {
                ID = ID,
                Purchases = productPurchases,
                SoldWeapons = soldWeaponIDs
            };
        }

        /// <summary>
        /// Relies on Configure having built AllProducts and _soldWeapons. Saved products whose ID
        /// no longer matches any product are logged and skipped.
        /// </summary>
        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            PersistStore store = (PersistStore)persistableObject;
            if (store.Purchases != null)
            {
                foreach (PersistProduct persistedProduct in store.Purchases)
                {
                    Products.ProductModelBase product = AllProducts.FirstOrDefault(p => p.ID == persistedProduct.ID);
                    if (product != null)
                    {
                        product.FromPersistableObject(persistedProduct);
                    }
                    else
                    {
                        UnityEngine.Debug.Log("Product ID no longer exists: " + persistedProduct.ID);
                    }
                }
            }

            if (store.SoldWeapons != null)
            {
                foreach (string weaponID in store.SoldWeapons)
                {
                    // Unknown weapon IDs are skipped silently; SingleOrDefault throws
                    // InvalidOperationException if two weapons share an ID. Weapons are appended
                    // to the existing list rather than replacing it.
                    WeaponModel weapon = Game.AllWeapons.SingleOrDefault(w => w.ID == weaponID);
                    if (weapon != null)
                    {
                        _soldWeapons.Add(weapon);
                    }
                }
            }
        }

        protected override void Configure(Config.ConfigBase config, ModelBase parent, int? setIndex)
        {
            base.Configure(config, parent, setIndex);

            _storeConfig = (Config.Store.StoreConfig)config;
            Game = (GameModel)Parent;

            _queuedConsumablePurchases = new Queue<object>();

            var consumableProducts = new List<Products.ConsumableProductModel>();
            // Each product group is built only when its config list is non-empty, so missing lists
            // leave empty arrays.
            if (_storeConfig.WeaponPacksForSale != null && _storeConfig.WeaponPacksForSale.Count > 0) {
                var weaponPackProducts = CreateChildModels<Config.Store.WeaponPackProductConfig, Products.WeaponPackProductModel>(this, _storeConfig.WeaponPacksForSale);
                consumableProducts.AddRange(weaponPackProducts);
            }
            ConsumableProducts = consumableProducts.ToArray();

            var nonConsumableProducts = new List<Products.NonConsumableProductModel>();
            if (_storeConfig.EpisodesForSale != null && _storeConfig.EpisodesForSale.Count > 0)
            {
                var episodeProducts = CreateChildModels<Config.Store.EpisodeProductConfig, Products.EpisodeProductModel>(this, _storeConfig.EpisodesForSale);
                nonConsumableProducts.AddRange(episodeProducts);
            }
            if (_storeConfig.StandaloneCharactersForSale != null && _storeConfig.StandaloneCharactersForSale.Count > 0)
            {
                var characterProducts = CreateChildModels<Config.Store.CharacterProductConfig, Products.CharacterProductModel>(this, _storeConfig.StandaloneCharactersForSale);
                nonConsumableProducts.AddRange(characterProducts);
            }
            if (_storeConfig.DLCPacksForSale != null && _storeConfig.DLCPacksForSale.Count > 0)
            {
                var dlcPackProducts = CreateChildModels<Config.Store.DLCPackProductConfig, Products.DLCPackProductModel>(this, _storeConfig.DLCPacksForSale);
                nonConsumableProducts.AddRange(dlcPackProducts);

                DLCPackProducts = dlcPackProducts.ToArray();
            }
            NonConsumableProducts = nonConsumableProducts.ToArray();

            var allProducts = new List<Products.ProductModelBase>();
            allProducts.AddRange(ConsumableProducts);
            allProducts.AddRange(NonConsumableProducts);
            AllProducts = allProducts.ToArray();

            _soldWeapons = new List<WeaponModel>();
        }

        /// <summary>
        /// Each product is set up inside its own try block, so a failing product, for instance one
        /// whose metadata SKU does not match, is logged and the rest continue; IsInitialized is set
        /// afterwards regardless.
        /// </summary>
        private void OnIAP_InitializationSuccess(object sender, Purchasing.InitializationSuccessEventArgs e)
        {
            // Configure IAP product metadata in each product, and re-provision previously purchased non-consumables
            for (int i = 0; i < AllProducts.Length; i++)
            {
                try
                {
                    Products.ProductMetadata metadata = _iapPurchaser.GetProductMetadata(AllProducts[i].StoreSKU);
                    if (metadata != null)
                    {
                        AllProducts[i].PrepareForSale(metadata);
                    }

                    // Owned SKUs are re-provisioned as restores only when the local count is zero,
                    // and without setting the save flag; a product already provisioned once is
                    // left as is.
                    if (e.OwnedSKUs != null && e.OwnedSKUs.Length > 0 && e.OwnedSKUs.Contains(AllProducts[i].StoreSKU) && AllProducts[i].QuantityProvisioned == 0)
                    {
                        AllProducts[i].Provision(setSaveFlag: false, isRestoring: true);
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log("Error setting up product in purchaser initialization, product SKU: " + AllProducts[i].StoreSKU);
                    UnityEngine.Debug.Log(ex.Message);
                }
            }
            IsInitialized = true;
        }

        private void OnIAP_InitializationFailed(object sender, Purchasing.InitializationFailedEventArgs e)
        {
            IsInitialized = false;
            UnityEngine.Debug.LogError("StoreModel IAP Initialization FAILED");
        }

        /// <summary>
        /// A failure with no pending purchase throws. The pending purchase is cleared only after
        /// the callback returns, so IsPurchaseInProgress still reports true inside it.
        /// </summary>
        private void OnIAP_PurchaseFailed(object sender, Purchasing.PurchaseFailedEventArgs e)
        {
            if (_storeInitiatedPurchase == null)
            {
                throw new Exception("Purchase object could not be found for successful purchase of SKU " + e.SKU);
            }
            _storeInitiatedPurchase.FailureCallback();

            _storeInitiatedPurchase = null;
        }

        /// <summary>
        /// With a pending purchase, its product is provisioned, weapon collections from a DLC
        /// pack's result are queued, the success callback receives the result and the purchase is
        /// cleared. Without one, the event SKU picks the product: a non-consumable is provisioned
        /// only if never provisioned before, a weapon pack is provisioned on every event with its
        /// content queued, and other consumables or unknown SKUs are ignored.
        /// </summary>
        private void OnIAP_PurchaseSuccess(object sender, Purchasing.PurchaseSuccessEventArgs e)
        {
            if (_storeInitiatedPurchase != null)
            {
                object purchaseResult = _storeInitiatedPurchase.Product.Provision(true, e.IsRestoring);
                if (_storeInitiatedPurchase.Product is Products.DLCPackProductModel)
                {
                    if (purchaseResult is IEnumerable<object>)
                    {
                        foreach (var item in (IEnumerable<object>)purchaseResult)
                        {
                            if (item is IEnumerable<WeaponModel>)
                            {
                                _queuedConsumablePurchases.Enqueue(item);
                            }
                        }
                    }
                }

                _storeInitiatedPurchase.SuccessCallback(purchaseResult);
                _storeInitiatedPurchase = null;
            }
            else
            {
                Products.ProductModelBase product = AllProducts.FirstOrDefault(p => p.StoreSKU == e.SKU);
                if (product != null)
                {
                    if (product.ProductType == Products.ProductType.NonConsumable && product.QuantityProvisioned == 0)
                    {
                        product.Provision(setSaveFlag: true, isRestoring: e.IsRestoring);
                    }
                    else if (product.ProductType == Products.ProductType.Consumable)
                    {
                        if (product is Products.WeaponPackProductModel)
                        {
                            Products.WeaponPackProductModel weaponPack = (Products.WeaponPackProductModel)product;
                            object weaponPackContent = weaponPack.Provision(setSaveFlag: true);
                            _queuedConsumablePurchases.Enqueue(weaponPackContent);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bundles the pending product with the callbacks PurchaseProduct received so the event
        /// handlers can answer the caller.
        /// </summary>
        class Purchase
        {
            public Products.ProductModelBase Product;
            public Action<object> SuccessCallback;
            public Action FailureCallback;
        }
    }
}
