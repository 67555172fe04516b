// Stand-in for Prime31's Google in-app billing plugin (GoogleIAB): billing answers unpaid (only a test's own call, PayNextPurchase, makes one purchase go through); every answer comes as a GoogleIABManager event after the call returns (through PluginCallbacks), as the native side's messages do.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class GoogleIAB
{
	static bool initialized;
	static bool autoVerifySignatures;

	// What this client owns, by product id: a paid purchase until it is consumed.
	internal static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
	static bool payNext;
	static int orders;

	// For tests only: the next purchase is paid.
	public static void PayNextPurchase() { payNext = true; }

	public static void init(string publicKey)
	{
		initialized = true;
		PluginCallbacks.Post(GoogleIABManager.OnBillingSupported);
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
		autoVerifySignatures = shouldVerify;
	}

	public static void queryInventory(string[] skus)
	{
		if (!initialized)
		{
			PluginCallbacks.Post(() => GoogleIABManager.OnQueryInventoryFailed("billing is not initialized"));
			return;
		}
		// The store lists the game's products (each sku asked for), and what this client owns.
		List<GooglePurchase> purchases = new List<GooglePurchase>(owned.Values);
		List<GoogleSkuInfo> listings = new List<GoogleSkuInfo>();
		foreach (string sku in skus) listings.Add(new GoogleSkuInfo());
		PluginCallbacks.Post(() => GoogleIABManager.OnQueryInventorySucceeded(purchases, listings));
	}

	public static void purchaseProduct(string sku)
	{
		if (initialized && payNext && !owned.ContainsKey(sku))
		{
			payNext = false;
			orders++;
			string json = "{\"orderId\":\"GPA" + orders.ToString("D10") + "\",\"productId\":\"" + sku + "\",\"purchaseTime\":"
				+ DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseState\":0,\"purchaseToken\":\"" + Guid.NewGuid().ToString("N") + "\"}";
			GooglePurchase purchase = new GooglePurchase((Dictionary<string, object>)Prime31.JsonExtensions.dictionaryFromJson(json));
			owned[sku] = purchase;
			string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
			PluginCallbacks.Post(() => GoogleIABManager.OnPurchaseCompleteAwaitingVerification(json, signature));
			PluginCallbacks.Post(() => GoogleIABManager.OnPurchaseSucceeded(purchase));
			return;
		}
		string error = initialized ? "purchase not completed: no payment (" + sku + ")" : "billing is not initialized";
		PluginCallbacks.Post(() => GoogleIABManager.OnPurchaseFailed(error));
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase;
		if (initialized && owned.TryGetValue(sku, out purchase))
		{
			owned.Remove(sku);
			PluginCallbacks.Post(() => GoogleIABManager.OnConsumePurchaseSucceeded(purchase));
		}
		else
			PluginCallbacks.Post(() => GoogleIABManager.OnConsumePurchaseFailed("consume failed: item not owned (" + sku + ")"));
	}
}
