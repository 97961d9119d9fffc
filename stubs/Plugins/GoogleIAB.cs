// Stand-in for the Google Play in-app billing plugin.
// Billing is supported, but a purchase answers unpaid (failed) unless a test's own call made
// the next one succeed. A bought product stays owned until it is consumed.
using System;
using System.Collections.Generic;

/// <summary>
/// Holds only a product id and a state; the plugin's purchase also carries order and token details.
/// </summary>
public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased
	}

	public string productId;
	public GooglePurchaseState purchaseState;

	public GooglePurchase(string productId, GooglePurchaseState purchaseState)
	{
		this.productId = productId;
		this.purchaseState = purchaseState;
	}
}

/// <summary>
/// Empty in this stub, unlike the plugin's class, which carries each product's details such as its
/// title and price; queryInventory here passes an empty list of them.
/// </summary>
public class GoogleSkuInfo
{
}

public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;

	internal static void Reset()
	{
		billingSupportedEvent = null;
		queryInventorySucceededEvent = null;
		purchaseSucceededEvent = null;
		purchaseFailedEvent = null;
		consumePurchaseSucceededEvent = null;
		consumePurchaseFailedEvent = null;
	}
}

public static class GoogleIAB
{
	// Test-facing: false makes init report nothing (billing unsupported on this device).
	public static bool billingSupported = true;

	// Bought and not yet consumed.
	public static readonly List<GooglePurchase> ownedPurchases = new List<GooglePurchase>();

	private static bool succeedNextPurchase;

	// Test-facing: the next purchaseProduct is paid.
	public static void SucceedNextPurchase()
	{
		succeedNextPurchase = true;
	}

	public static void init(string publicKey)
	{
		if (billingSupported && GoogleIABManager.billingSupportedEvent != null)
			GoogleIABManager.billingSupportedEvent();
	}

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (GooglePurchase purchase in ownedPurchases)
		{
			if (Array.IndexOf(skus, purchase.productId) >= 0)
				purchases.Add(purchase);
		}
		if (GoogleIABManager.queryInventorySucceededEvent != null)
			GoogleIABManager.queryInventorySucceededEvent(purchases, new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string productId)
	{
		bool paid = succeedNextPurchase;
		succeedNextPurchase = false;
		if (!paid || FindOwned(productId) != null)
		{
			if (GoogleIABManager.purchaseFailedEvent != null)
				GoogleIABManager.purchaseFailedEvent(paid ? "Item already owned" : "Purchase not paid");
			return;
		}
		GooglePurchase purchase = new GooglePurchase(productId, GooglePurchase.GooglePurchaseState.Purchased);
		ownedPurchases.Add(purchase);
		if (GoogleIABManager.purchaseSucceededEvent != null)
			GoogleIABManager.purchaseSucceededEvent(purchase);
	}

	public static void consumeProduct(string productId)
	{
		GooglePurchase purchase = FindOwned(productId);
		if (purchase == null)
		{
			if (GoogleIABManager.consumePurchaseFailedEvent != null)
				GoogleIABManager.consumePurchaseFailedEvent("Item not owned");
			return;
		}
		ownedPurchases.Remove(purchase);
		if (GoogleIABManager.consumePurchaseSucceededEvent != null)
			GoogleIABManager.consumePurchaseSucceededEvent(purchase);
	}

	private static GooglePurchase FindOwned(string productId)
	{
		return ownedPurchases.Find(p => p.productId == productId);
	}

	internal static void Reset()
	{
		billingSupported = true;
		succeedNextPurchase = false;
		ownedPurchases.Clear();
	}
}
