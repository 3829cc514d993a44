/*
 * Event arguments for the store: the owned SKUs after initialization succeeds, and Unity
 * Purchasing's reason when initialization or a purchase fails.
 */
using System;
using UnityEngine.Purchasing;

namespace Purchasing
{
    public class InitializationSuccessEventArgs : EventArgs
    {
        /// <summary>
        /// SKUs the store reports as already owned.
        /// </summary>
        public string[] OwnedSKUs;
    }

    public class InitializationFailedEventArgs : EventArgs
    {
        public InitializationFailureReason Reason;
    }

    public class PurchaseFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Names the product whose purchase failed.
        /// </summary>
        public string SKU;
        public PurchaseFailureReason Reason;
    }
}
