using System;
using UnityEngine;

/// <summary>
/// Stand-in for the store's billing service (not rebuilt): it knows the products of
/// Constants.purchases and their prices, and it never completes a purchase.
/// </summary>
public class StorePlatformManager : MonoBehaviour
{
    public string GetFormattedPrice(string productId)
    {
        PurchaseData product = Find(productId);
        return product.id == 0 ? string.Empty : product.price + "\u00A0元";
    }

    public long GetMicroPrice(string productId)
    {
        return (long)(Find(productId).price * 1000000);
    }

    PurchaseData Find(string productId)
    {
        return Array.Find(Constants.purchases, p => p.androidId == productId || p.iosId == productId || p.id.ToString() == productId);
    }
}
