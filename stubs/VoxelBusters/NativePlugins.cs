// Stand-in for Voxel Busters Native Plugins: dialogs the host answers, and an unpaid store.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VoxelBusters.NativePlugins;

/// <summary>
/// Imitates the plugin's dialog and billing calls with no native UI or store. A dialog is only
/// stored until the test presses one of its buttons, and the store answers from a set of product
/// ids marked paid, with each answer delivered through Host.Later in the next frame.
/// </summary>
public static class NPBinding
{
    public static UI UI = new();
    public static Billing Billing = new();

    static NPBinding()
    {
        Host.Resetting += () => UI = new();
    }
}

namespace VoxelBusters.NativePlugins
{
    public class UI
    {
        public delegate void AlertDialogCompletion(string buttonPressed);

        public string Title, Message;
        public string[] Buttons;
        AlertDialogCompletion completion;

        public void ShowAlertDialogWithSingleButton(string title, string message, string button, AlertDialogCompletion done)
            => ShowAlertDialogWithMultipleButtons(title, message, new[] { button }, done);

        public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, AlertDialogCompletion done)
        {
            (Title, Message, Buttons, completion) = (title, message, buttons, done);
            Console.WriteLine("Dialog: " + title + " | " + message + " | [" + string.Join("] [", buttons) + "]");
        }

        public bool Press(string button)
        {
            if (Buttons?.Contains(button) != true)
                return false;
            AlertDialogCompletion done = completion;
            (Title, Message, Buttons, completion) = (null, null, null, null);
            Host.Later(() => done?.Invoke(button));
            return true;
        }
    }

    public class Billing
    {
        static HashSet<string> paid = new();
        public static event Action<BillingProduct[], string> DidFinishRequestForBillingProductsEvent;
        public static event Action<BillingTransaction> DidFinishProductPurchaseEvent;
        public static event Action<BillingTransaction[], string> DidFinishRestoringPurchasesEvent;

        static Billing()
        {
            Host.Resetting += () => { paid.Clear(); DidFinishRequestForBillingProductsEvent = null;
                DidFinishProductPurchaseEvent = null; DidFinishRestoringPurchasesEvent = null; };
        }

        public static void MarkPaid(string productId) => paid.Add(productId);

        public void RequestForBillingProducts()
        {
            BillingProduct[] products = NPSettings.Billing.Products;
            Host.Later(() => DidFinishRequestForBillingProductsEvent?.Invoke(products, null));
        }

        public BillingProduct GetStoreProduct(string name)
            => NPSettings.Billing.Products.FirstOrDefault(p => p.Name == name || p.ProductIdentifier == name);

        /// <summary>
        /// No payment takes place: an id not marked paid gets a FAILED transaction.
        /// </summary>
        public void BuyProduct(BillingProduct product)
        {
            BillingTransaction t = Answer(product.ProductIdentifier, eBillingTransactionState.PURCHASED);
            Host.Later(() => DidFinishProductPurchaseEvent?.Invoke(t));
        }

        public void RestorePurchases()
        {
            BillingTransaction[] found = paid.Select(id => Answer(id, eBillingTransactionState.RESTORED)).ToArray();
            Host.Later(() => DidFinishRestoringPurchasesEvent?.Invoke(found, null));
        }

        static BillingTransaction Answer(string id, eBillingTransactionState done)
        {
            bool ok = paid.Contains(id);
            return new BillingTransaction { ProductIdentifier = id, TransactionState = ok ? done : eBillingTransactionState.FAILED,
                VerificationState = ok ? eBillingTransactionVerificationState.SUCCESS : eBillingTransactionVerificationState.FAILED,
                Error = ok ? null : "Payment required" };
        }
    }

    public static class NPSettings
    {
        public static class Billing
        {
            public static BillingProduct[] Products = [];

            static Billing()
            {
                Host.Resetting += () => Products = [];
            }
        }
    }

    public class BillingProduct
    {
        public string Name, ProductIdentifier, Description;
    }

    public class BillingTransaction
    {
        public string ProductIdentifier, Error;
        public eBillingTransactionState TransactionState;
        public eBillingTransactionVerificationState VerificationState;
    }

    public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED }

    public enum eBillingTransactionVerificationState { NOT_CHECKED, SUCCESS, FAILED }
}
