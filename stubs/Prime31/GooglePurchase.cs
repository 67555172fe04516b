// Stand-in for Prime31's GooglePurchase: one Google Play purchase, read from the store's purchase JSON (as a dictionary).
using System;
using System.Collections.Generic;
using System.Text.Json;

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	readonly Dictionary<string, object> source;

	public string orderId;
	public string productId;
	public string purchaseToken;
	public GooglePurchaseState purchaseState;

	public GooglePurchase(Dictionary<string, object> dict)
	{
		source = dict != null ? new Dictionary<string, object>(dict) : new Dictionary<string, object>();
		orderId = Str("orderId");
		productId = Str("productId");
		purchaseToken = Str("purchaseToken");
		object state;
		if (source.TryGetValue("purchaseState", out state) && state != null)
			purchaseState = (GooglePurchaseState)Convert.ToInt32(state);
	}

	string Str(string key)
	{
		object v;
		return source.TryGetValue(key, out v) && v != null ? v.ToString() : null;
	}

	// The purchase JSON it was made from.
	public string ToJSONString()
	{
		return JsonSerializer.Serialize(source);
	}
}
