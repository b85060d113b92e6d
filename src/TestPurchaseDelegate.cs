/*
 * Logs each reported purchase's product id and whether it succeeded.
 */
using UnityEngine;

public class TestPurchaseDelegate : IPurchaseDelegate
{
    public void OnPurchaseComplete(string productId, bool success)
    {
        Debug.Log("CyveBex purchase of " + productId + (success ? " succeeded" : " failed"));
    }
}
