// Stand-in for Prime31's Google in-app billing plugin (GoogleIAB): billing answers unpaid; every answer comes as a GoogleIABManager event after the call returns (through PluginCallbacks), as the native side's messages do.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	static bool initialized;
	static bool autoVerifySignatures;

	// What this client owns, by product id. Nothing can be bought here, so it stays empty.
	internal static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();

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
		// The store lists the game's products (each sku asked for); what this client owns stays empty.
		List<GooglePurchase> purchases = new List<GooglePurchase>(owned.Values);
		List<GoogleSkuInfo> listings = new List<GoogleSkuInfo>();
		foreach (string sku in skus) listings.Add(new GoogleSkuInfo());
		PluginCallbacks.Post(() => GoogleIABManager.OnQueryInventorySucceeded(purchases, listings));
	}

	public static void purchaseProduct(string sku)
	{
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
