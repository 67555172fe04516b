// Stand-in for the game's purchase check (giab.php). For `new` and `continue` it answers the challenge
// the client expects for a checked purchase: MD5(T_n + salt + "OK"), T_0 = the device id the client sent,
// T_k+1 = MD5(T_k + salt), n = the token count it sent (each count once per device until `clear`). By
// default it checks nothing and refuses; only a test's own call (AcceptPurchaseChecks) makes it accept.
// `confirm` acknowledges; `clear` starts a device's token count again.
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public partial class Backend
{
	const string VerifySalt = "<VERIFY_SALT>";   // the secret shared with the client

	bool acceptPurchaseChecks;
	// The last token count each device used since its last clear.
	readonly Dictionary<string, int> lastTokenCount = new Dictionary<string, int>();

	// For tests only: from now on the purchase check accepts well-formed purchases.
	public void AcceptPurchaseChecks()
	{
		lock (this) acceptPurchaseChecks = true;
	}

	string PurchaseCheck(Dictionary<string, string> form)
	{
		string device = Field(form, "deviceid");
		if (device == "") return "ERROR";
		switch (Field(form, "action"))
		{
		case "new":
		case "continue":
			int n, last;
			if (!lastTokenCount.TryGetValue(device, out last)) last = -1;
			if (!acceptPurchaseChecks || OrderId(Field(form, "purchasedata")) == null || !int.TryParse(Field(form, "tokentimes"), out n) || n <= last) return "REFUSED";
			lastTokenCount[device] = n;
			string token = device;
			for (int i = 0; i < n; i++) token = Md5(token + VerifySalt);
			return Md5(token + VerifySalt + "OK");
		case "confirm":
			return "OK";
		case "clear":
			lastTokenCount.Remove(device);
			return "OK";
		}
		return "ERROR";
	}

	// The orderId of a store purchase's JSON, or null when it isn't one.
	static string OrderId(string purchaseData)
	{
		try
		{
			using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(purchaseData))
			{
				System.Text.Json.JsonElement id;
				return doc.RootElement.TryGetProperty("orderId", out id) ? id.GetString() : null;
			}
		}
		catch (System.Exception) { return null; }
	}

	static string Md5(string text)
	{
		StringBuilder sb = new StringBuilder(32);
		foreach (byte b in MD5.HashData(Encoding.UTF8.GetBytes(text))) sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
