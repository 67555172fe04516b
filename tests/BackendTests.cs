// The game's backend through the loopback stand-in (ranking, rewards, popups, purchase check, logs).
using System.Linq;
using UnityEngine;
using Xunit;

public class BackendTests
{
	// A returning player on the title screen with profile "alice", online once the probe has answered.
	static string Online()
	{
		// The prefs string kept here is what Game.Restart takes back in the tests that reload, so
		// a second boot sees this run's saved data.
		string prefs = Game.Fresh();
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		GameManager.ProfileID = "alice";
		PlayerData.LoadProfile("alice");
		EngineHost.RunFrames(5);
		Assert.True(GameManager.CheckInternetConnection());
		return prefs;
	}


	// What another player's game sends at the end of its deathmatch.
	static void OtherPlayerFinished(string device, string name, int position)
	{
		WWWForm form = new WWWForm();
		form.AddField("action", "update");
		form.AddField("deviceID", device);
		form.AddField("name", name);
		// The place sent here decides the points: 1 gives 10 and 2 gives 6 in the league-table
		// test.
		form.AddField("posittion", position);
		WWW www = new WWW("http://game-backend.example/ranking/ranking.php", form);
		// One Step leaves the frame the WWW was made in, so isDone blocks for the reply (up to 5
		// s) instead of answering false.
		EngineHost.Step();
		Assert.True(www.isDone);
		Assert.Equal("OK", www.text);
	}

	// From the title (touch to start) to the main menu, which asks for the league table as it loads.
	static void ToMainMenu()
	{
		// Both loops stop as soon as their condition holds; the bounds only keep a stuck title or
		// load from stepping forever.
		for (int i = 0; i < 600 && !TouchScreen.staticScript.touchToStart.activeSelf; i++) EngineHost.Step();
		EngineHost.Click(568, 320);
		for (int i = 0; i < 50 && Application.loadedLevel != 1; i++) EngineHost.Step();
		EngineHost.RunFrames(3);
	}

	[Fact]
	public void DeathmatchScoreShowsInTheLeagueTable()
	{
		Online();
		OtherPlayerFinished("other-device", "bob", 2);
		PHPHandler.UpdateScoreRanking(SystemInfo.deviceUniqueIdentifier, GameManager.ProfileID, 1);   // as GameModel.EndDeathmatch does
		// Bob's update came first, so the last one received is the game's own, and it must also be
		// an update.
		EngineHost.RunFrames(2);
		Assert.Equal("update", Game.Server.Received("/ranking/ranking.php").Last()["action"]);

		ToMainMenu();
		EngineHost.Click(208, 398);                              // Ranking
		EngineHost.RunFrames(3);
		string[] texts = EngineHost.GuiRecord.Where(e => e.Kind == "Label").Select(e => e.Text).ToArray();
		int alice = System.Array.IndexOf(texts, "alice"), bob = System.Array.IndexOf(texts, "bob");
		Assert.True(alice >= 0 && bob > alice);                  // bronze league, best first
		// Each score label sits two labels after its player's name.
		Assert.Equal("10", texts[alice + 2]);                    // 1 race, 10 points
		Assert.Equal("6", texts[bob + 2]);
		Assert.Equal("1", texts[System.Array.IndexOf(texts, "Rank:") + 1]);
	}

	[Fact]
	public void UnreadableRankingReplyShowsTheCodesMessage()
	{
		Online();
		// The colon in this name is what makes the reply unreadable.
		OtherPlayerFinished("other-device", "bo:b", 1);          // the server hands names on as they came
		ToMainMenu();
		EngineHost.Click(208, 398);
		EngineHost.RunFrames(3);
		Assert.True(Game.Shows("We can't get ranking data at the moment"));
	}

	[Fact]
	public void RankingRewardIsCreditedOnce()
	{
		Online();
		PHPHandler.UpdateScoreRanking(SystemInfo.deviceUniqueIdentifier, GameManager.ProfileID, 1);
		EngineHost.RunFrames(2);
		Game.Server.EndWeek();
		int screws = GameManager.Screws;
		EngineHost.RunFrames(505);                               // the 10 s check, outside menu and race
		Assert.Equal(screws + 150, GameManager.Screws);          // 1st in bronze
		Assert.True(Game.Shows("You have been rewarded"));
		EngineHost.RunFrames(505);
		Assert.Equal(screws + 150, GameManager.Screws);
	}

	[Fact]
	public void NewerVersionShowsTheUpdatePopupOnce()
	{
		string prefs = Online();
		Game.Server.PublishVersion(103, "market://details?id=game", "Version 1.0.3 is out");
		ToMainMenu();
		Assert.True(GameManager.IsShowPopupUpdateVersion);
		Assert.True(Game.Shows("Version 1.0.3 is out"));

		// Restarting from the same prefs keeps what the first run stored about the published
		// version.
		Game.Restart(prefs);
		Game.Boot();
		ToMainMenu();
		Assert.False(GameManager.IsShowPopupUpdateVersion);     // 103 is the version it knows now
	}

	[Fact]
	public void ChallengePushShowsTheJoinPopup()
	{
		Online();
		// A first 260 frames with nothing pushed show that polling alone raises no popup.
		EngineHost.RunFrames(260);
		Assert.False(GameManager.IsShowPopupCallJoinMultil);
		Game.Server.PushChallenge();
		EngineHost.RunFrames(260);                               // the 5 s poll
		Assert.True(GameManager.IsShowPopupCallJoinMultil);
		Assert.True(Game.Shows("You've got a challenge"));
	}

	// The shop's purchase call (ShowRoomManager.PurchaseProduct) for 1000 screws, paid by the test.
	static void BuyPaidScrews()
	{
		// Tells the store stub to complete the next purchase as paid.
		GoogleIAB.PayNextPurchase();
		// Cleared so the purchase goes to the backend check; a refused check sets it back, as the
		// next test asserts.
		GameManager.isFakePurchase = false;
		GoogleIAB.purchaseProduct(Common.skuIdentifiers[0]);
		EngineHost.RunFrames(10);
	}

	[Fact]
	public void PurchaseCheckRefusesByDefault()
	{
		Online();
		int screws = GameManager.Screws;
		BuyPaidScrews();
		// A fresh purchase is checked with action "new", and one carried over to a later load is
		// checked with "continue".
		Assert.Equal("new", Game.Server.Received("/giab.php")[0]["action"]);
		Assert.True(GameManager.isFakePurchase);
		Assert.Equal(screws, GameManager.Screws);
		Assert.Empty(Game.Server.Received("/transaction.php"));
		Assert.Equal(0, PlayerData.GetWaitingVerifyPurchase());  // consumed all the same
	}

	[Fact]
	public void AcceptedPurchaseIsCreditedOnceAndCommitted()
	{
		Online();
		Game.Server.AcceptPurchaseChecks();
		int screws = GameManager.Screws;
		BuyPaidScrews();
		EngineHost.RunFrames(100);
		Assert.False(GameManager.isFakePurchase);
		Assert.Equal(screws + 1000, GameManager.Screws);
		var commits = Game.Server.Received("/transaction.php");
		Assert.Single(commits);
		Assert.Equal("commitrealmoney", commits[0]["action"]);
		Assert.Equal(0, PlayerData.GetWaitingVerifyPurchase());
		Assert.Equal(0, PlayerData.GetConfirmVerifyPurchase());
	}

	[Fact]
	public void UnansweredPurchaseCheckContinuesAtTheNextProfileLoad()
	{
		string prefs = Online();
		Game.Server.Stop();
		int screws = GameManager.Screws;
		BuyPaidScrews();
		Assert.Equal(1, PlayerData.GetWaitingVerifyPurchase());

		Game.Restart(prefs);
		Game.Server = Backend.Start();
		Game.Server.AcceptPurchaseChecks();
		// A new Backend may listen elsewhere, so the proxy is pointed at it again; WWW reads
		// HttpProxy for each request it makes.
		EngineHost.HttpProxy = Game.Server.ProxyUrl;
		Game.Boot();
		EngineHost.RunFrames(5);
		PlayerData.LoadProfile("alice");                         // the profile list's Load
		EngineHost.RunFrames(10);
		var check = Game.Server.Received("/giab.php")[0];
		Assert.Equal("continue", check["action"]);
		Assert.Equal("1", check["tokentimes"]);                  // the second token of the chain
		Assert.Equal(screws + 1000, GameManager.Screws);
		Assert.Equal(0, PlayerData.GetWaitingVerifyPurchase());
	}

	[Fact]
	public void UnansweredLogsAreResentAtTheNextStart()
	{
		string prefs = Online();
		Game.Server.Stop();
		Logs.LogStartMap(0, false);
		EngineHost.RunFrames(2);
		string pending = PlayerPrefs.GetString("recommitlogs");
		Assert.Contains("play_map_", pending);

		Game.Restart(prefs);
		Game.Server = Backend.Start();
		EngineHost.HttpProxy = Game.Server.ProxyUrl;
		Game.Boot();
		EngineHost.RunFrames(3);
		// The kept string goes out whole in a single request, and the key is removed once it has
		// been sent.
		Assert.Equal(pending, Game.Server.Received("/userlog.php").Single()["all_log_string"]);
		Assert.False(PlayerPrefs.HasKey("recommitlogs"));
	}

	[Fact]
	public void UnlocksAndUpgradeBuysAreCommitted()
	{
		string prefs = Online();
		GameManager.UnlockWeapon(2, 3);
		PlayerData.SaveUnCommitedUpgradeBuy(203, 500, 0);        // as the showroom records a gold buy
		EngineHost.RunFrames(2);
		// The weapon unlock reaches the activity log at once; the upgrade buy waits for the next
		// start.
		Assert.Equal("alice", Game.Server.Received("/transactionActivitiesLog.php").Single()["profileid"]);

		Game.Restart(prefs);
		Game.Boot();
		EngineHost.RunFrames(260);                               // GameManager.Start commits after 5 s
		Assert.Equal("500---0---203,,,", Game.Server.Received("/analysis.php").Single()["boughtstring"]);
		Assert.Equal("", PlayerData.GetUnCommitedUpgrade());
	}

	[Fact]
	public void AdRewardCheckFindsNothingOwed()
	{
		Online();
		int gold = GameManager.Gold;
		GameManager.CheckForAnyReward();                         // as the showroom does on entering
		EngineHost.RunFrames(2);
		Assert.Equal("requestreward_tapjoy", Game.Server.Received("/rewardv14.php").Single()["action"]);
		Assert.False(GameManager.IsCheckingReward);
		Assert.Equal(gold, GameManager.Gold);
	}
}
