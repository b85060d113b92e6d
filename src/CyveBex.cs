/*
 * Static entry point that forwards game start and finish to SplitTestManager, custom events to
 * Mixpanel, and store actions to the native billing plugin and IAPManager. One purchase delegate
 * is held in a static field; registering it subscribes to the billing finish event, and each
 * finished transaction is passed to it as a product id and success flag.
 */
using System.Collections.Generic;
using VoxelBusters.NativePlugins;

public interface IPurchaseDelegate
{
    void OnPurchaseComplete(string productId, bool success);
}

// The SDK of another version, joined to this program's split tests, Mixpanel and billing.
public static class CyveBex
{
    static IPurchaseDelegate purchaseDelegate;

    public static string GetPlayerCohort()
    {
        foreach (SplitTestSettings.SplitTest test in SplitTestManager.Instance.settings.splitTests)
        {
            string group = SplitTestManager.Instance.GetPlayerTestGroup(test.name);
            // GetPlayerTestGroup gives an empty string for an unset group, so this returns the
            // first set group, and null when none is set.
            if (group != "")
            {
                return group;
            }
        }
        return null;
    }

    public static void OnGameStarted()
    {
        SplitTestManager.Instance.OnGameStarted();
    }

    public static void OnGameFinished(bool won, float score)
    {
        SplitTestManager.Instance.OnGameFinished(won, score);
    }

    public static void TrackCustomEvent(string name, Dictionary<string, object> data)
    {
        mixpanel.Value value = new mixpanel.Value();
        foreach (KeyValuePair<string, object> pair in data)
        {
            value[pair.Key] = pair.Value;
        }
        mixpanel.Mixpanel.Track(name, value);
    }

    public static void Purchase(string id)
    {
        // When GetStoreProduct gives null, a bare product using the id as both name and identifier
        // is bought.
        NPBinding.Billing.BuyProduct(NPBinding.Billing.GetStoreProduct(id) ?? new BillingProduct { Name = id, ProductIdentifier = id });
    }

    public static void RestorePurchases()
    {
        IAPManager.instance.Restore();
    }

    public static void EnablePremium()
    {
        IAPManager.instance.PurchaseRemoveAds();
    }

    public static void RegisterPurchaseDelegate(IPurchaseDelegate d)
    {
        purchaseDelegate = d;
        // Removing first keeps a single subscription across repeated registrations; the last
        // delegate registered gets every result.
        Billing.DidFinishProductPurchaseEvent -= OnPurchaseFinished;
        Billing.DidFinishProductPurchaseEvent += OnPurchaseFinished;
    }

    static void OnPurchaseFinished(BillingTransaction transaction)
    {
        // Success needs a purchased or restored state together with successful verification.
        bool success = (transaction.TransactionState == eBillingTransactionState.PURCHASED || transaction.TransactionState == eBillingTransactionState.RESTORED)
            && transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS;
        purchaseDelegate.OnPurchaseComplete(transaction.ProductIdentifier, success);
    }
}
