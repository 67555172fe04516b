// Stand-in for the game's smaller PHP services: the push poll (android_token_manager1.php) and the
// operator's push (crons_push_notice_event_tank2.php), the update notice (notifyUpdateVersion.php), the
// ad-reward server (rewardv14.php) and the purchase commits (transaction.php).
using System.Collections.Generic;

public partial class Backend
{
	// Pushes sent so far, and how many of them each device's poll has already answered.
	int pushesSent;
	readonly Dictionary<string, int> pushesSeen = new Dictionary<string, int>();
	readonly Dictionary<string, string> pushTokens = new Dictionary<string, string>();

	// "version;link;text" of the newest published version; empty until one is published.
	string publishedVersion = "";

	// The operator's push inviting every player to a multiplayer challenge: each device's next poll
	// answers 1, once.
	public void PushChallenge()
	{
		lock (this) pushesSent++;
	}

	// Publishes a new version of the game: the update check answers it from now on.
	public void PublishVersion(int version, string link, string text)
	{
		lock (this) publishedVersion = version + ";" + link + ";" + text;
	}

	string PushTokens(Dictionary<string, string> form)
	{
		string device = Field(form, "deviceID");
		if (device == "") return "ERROR";
		switch (Field(form, "action"))
		{
		case "get_last_time_push":
			int seen;
			pushesSeen.TryGetValue(device, out seen);
			pushesSeen[device] = pushesSent;
			return "OK" + (seen < pushesSent ? 1 : 0);
		case "save_token":
			if (Field(form, "isDelete") == "1") pushTokens.Remove(device);
			else pushTokens[device] = Field(form, "tokenID");
			return "OK";
		}
		return "ERROR";
	}

	// No ad stand-in ever fills, so no ad was watched and nothing is owed: the request gets no
	// "quantity:fguid", and a claim names no reward this server gave.
	string AdReward(Dictionary<string, string> form)
	{
		return Field(form, "action").StartsWith("requestreward") ? "0" : "UNKNOWN REWARD";
	}

	// A purchase commit: "orderId---productId---purchaseToken" for a real or a fake purchase.
	string Commit(Dictionary<string, string> form)
	{
		string action = Field(form, "action");
		if (action != "commitrealmoney" && action != "commitfakemoney") return "ERROR";
		return Field(form, "productstrings").Split(new[] { "---" }, System.StringSplitOptions.None).Length == 3 ? "OK" : "ERROR";
	}
}
