/*
 * Sells and restores a single remove-ads purchase through the VoxelBusters billing plugin, and
 * turns ads off permanently when a verified purchase or restore comes back. On Awake, the Unity
 * component creates a store object, which subscribes to billing events and requests the product
 * list. Purchase and restore requests then pass to that store, and their results arrive
 * asynchronously through its event handlers, which call the ad system. Awake must run before
 * PurchaseRemoveAds or Restore, since the store is only created there.
 */
using UnityEngine;
using Alrenix.StackJump;
using Alrenix.Framework.Utility;
using UnityEngine.UI;
using Alrenix.StackJump.Ads;
using VoxelBusters.NativePlugins;

public class IAPManager : MonoBehaviour
{
    #region Variables	
    /// <summary>
    /// Set in Awake, so when more than one IAPManager exists, this holds the last one to wake.
    /// </summary>
    public static IAPManager instance;
    private IAPStore store;
    public string RemoveAdsID = "com.miterix.mfp18.noads";

    #endregion
    #region Methods
    // Use this for initialization
    void Awake()
    {
        instance = this;
        // IAPStore adds nothing to IAPStoreVoxelbusters, so this creates the VoxelBusters-backed
        // store; its Awake subscribes the handlers and starts the product request.
        store = new IAPStore();
        store.Awake();
    }

    public void PurchaseRemoveAds()
    {
        // The purchase goes through BuyRemoveAds, which chooses the product by its own lookup.
        store.InitiatePurchase(RemoveAdsID);
    }

    public void Restore()
    {
        store.InitiateRestore();
    }

    public void OnPurchaseRemoveAds()
    {
        Ad.Instance.PermanentDisableAds();
    }
    #endregion
    #region Unity Billing

    private class IAPStoreVoxelbusters
    {
        #region Variables
        public static IAPManager instance;
        private BillingProduct[] products;
        #endregion
        #region Methods
        /// <summary>
        /// Handlers are added with +=, so each store whose Awake runs adds another set, and each
        /// billing event then reaches all of them.
        /// </summary>
        public void Awake()
        {
            // Subscribe to billing events
            Billing.DidFinishRequestForBillingProductsEvent += DidFinishRequest;
            Billing.DidFinishProductPurchaseEvent += DidFinishPurchase;
            Billing.DidFinishRestoringPurchasesEvent += DidFinishRestoringPurchases;

            // Request billing products
            NPBinding.Billing.RequestForBillingProducts();
        }

        public void BuyRemoveAds()
        {
            Debug.Log("[StackJump-Billing] Buy remove ads button pressed.");
            // Fallback for when the store lookup fails: the first product configured in the plugin
            // settings, or null when none are configured.
            BillingProduct _currentFirstProduct = (NPSettings.Billing.Products.Length > 0) ? NPSettings.Billing.Products[0] : null;
            BillingProduct _product = NPBinding.Billing.GetStoreProduct("RemoveAds");
            // Example: if "RemoveAds" is not found and the settings list two products, the first
            // of them is bought; with an empty list, BuyProduct receives null and only logs a
            // warning.
            BuyProduct(_product != null ? _product : _currentFirstProduct);
        }

        public void InitiatePurchase(string ID)
        {
            BuyRemoveAds();
        }

        private void BuyProduct(BillingProduct product)
        {
            if (product == null)
            {
                Debug.LogWarning("[StackJump-Billing] Attempting to buy null product!");
                return;
            }

            Debug.Log("[StackJump-Billing] Buying product: " + product.Name);
            NPBinding.Billing.BuyProduct(product);
        }

        public void InitiateRestore()
        {
            Debug.Log("[StackJump-Billing] Restoring purchases");
            NPBinding.Billing.RestorePurchases();
        }

        /// <summary>
        /// Occurs when a billing product request completes
        /// </summary>
        /// <param name="_regProductsList">Purchase product list you have requested for</param>
        /// <param name="_error">Stores description of error if failed to complete product request successfully</param>
        private void DidFinishRequest(BillingProduct[] _regProductsList, string _error)
        {
            Debug.Log("[StackJump-Billing] Did finish product request with message: " + _error);

            foreach (var _prod in _regProductsList)
                Debug.Log("[StackJump-Billing] Product: " + _prod.Name + " - " + _prod.ProductIdentifier + " - " + _prod.Description);
        }

        /// <summary>
        /// Occurs when a billing finish purchasing a product.
        /// </summary>
        /// <param name="_transaction">Transaction data for purchased product.</param>
        private void DidFinishPurchase(BillingTransaction _transaction)
        {
            // A null transaction carries no identifier or state to check, so it is logged and
            // dropped before any field is read.
            if (_transaction == null)
            {
                Debug.Log("[StackJump-Billing] Finished purchase, but no valid transaction data was sent. Aborting purchase.");
                return;
            }

            Debug.Log("[StackJump-Billing] Bought product: " + _transaction.ProductIdentifier + " with status: " + _transaction.TransactionState + " and message: " + _transaction.Error);

            // Ads are disabled only when all three checks pass: a matching identifier, a PURCHASED
            // or RESTORED state, and SUCCESS verification. Any other result is logged and
            // otherwise ignored.
            if (_transaction.ProductIdentifier == "com.miterix.mfp18.noads") {
                if (_transaction.TransactionState == eBillingTransactionState.PURCHASED || _transaction.TransactionState == eBillingTransactionState.RESTORED) {
                    if (_transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS) {
                        Debug.Log("[StackJump-Billing] Remove ads bought - disabling ads");
                        Ad.Instance.PermanentDisableAds();
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when a request for restoring purchase completes.
        /// </summary>
        /// <param name="_transactions">List of tranasctions you have requested for.</param>
        /// <param name="_error">Stores description of error if failed to  restore products.</param>
        private void DidFinishRestoringPurchases(BillingTransaction[] _transactions, string _error)
        {
            Debug.Log("[StackJump-Billing] Did finish restoring purchases with message: " + _error);

            foreach (var _trans in _transactions)
            {
                Debug.Log("[StackJump-Billing] Restoring transaction: " + _trans.ProductIdentifier + " with status: " + _trans.TransactionState + " and message: " + _trans.Error);
                // Only RESTORED entries are forwarded, so they go through the same identifier and
                // verification checks as a new purchase.
                if (_trans.TransactionState == eBillingTransactionState.RESTORED)
                    DidFinishPurchase(_trans);
            }
        }
        #endregion
    }
    private class IAPStore : IAPStoreVoxelbusters
    {
    }
    #endregion
}
