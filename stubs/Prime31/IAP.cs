// Stands in for the store plug-in's cross-platform purchase wrapper (IAP) and its SKU record
// (GoogleSkuInfo) that src/IAPProduct.cs reads. The store is away here: no products are
// offered, and every purchase answers unpaid.
using System;
using System.Collections.Generic;
using SimpleJSON;

public class GoogleSkuInfo
{
    public string productId;
    public string title;
    public string price;
    public string description;
}

public static class IAP
{
    /// <summary>The code of the product last bought; empty while nothing is bought.</summary>
    public static string m_curIapCode = string.Empty;

    /// <summary>The game server's reply to the last charge; null while nothing is bought.</summary>
    public static JSONNode ObsanorChargeResult;

    private static string publicKey;
    private static Action<bool, string> purchaseCompletionAction;
    private static Action<List<IAPProduct>> productListReceivedAction;

    /// <summary>Where the store answers unpaid, this is the reason given.</summary>
    public const string StoreUnavailable = "billing service unavailable";

    public static void init(string key, bool sandbox)
    {
        publicKey = key;
    }

    public static void init(string key, string storeOption)
    {
        publicKey = key;
    }

    /// <summary>Asks for the products on sale; the store is away, so the list comes back empty.</summary>
    public static void requestProductData(Action<List<IAPProduct>> productListReceived)
    {
        productListReceivedAction = productListReceived;
        if (productListReceivedAction != null)
            productListReceivedAction(new List<IAPProduct>());
    }

    /// <summary>Buys a product; the store is away, so the purchase fails and nothing is charged.</summary>
    public static void purchaseConsumableProduct(string productId, string developerPayload, Action<bool, string> completion)
    {
        if (completion != null)
            completion(false, StoreUnavailable);
    }

    /// <summary>The action told of purchases the store reports on its own.</summary>
    public static void SetPurchaseCompletionAction(Action<bool, string> action)
    {
        purchaseCompletionAction = action;
    }

    public static void ClearPurchaseCompletionAction()
    {
        purchaseCompletionAction = null;
    }

    public static void ClearProductListReceivedAction()
    {
        productListReceivedAction = null;
    }
}
