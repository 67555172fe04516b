// The garage: the showroom (browse, unlock, stat upgrade, shop), choose map, daily missions, the
// currency and progress panels, driven through the player's scenes, the frame loop and scripted input.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test and disposes it afterwards, so the exception check in
/// Dispose runs at the end of every test. Engine state is static and shared through Game, which is
/// why Game.cs turns off parallel test runs.
/// </summary>
public class GarageTests : IDisposable
{
	// No step of a job may end in an exception that the engine caught and reported.
	public void Dispose() { Assert.Empty(EngineHost.Exceptions); }

	// The player launched as a returning player (a new device, or the PlayerPrefs of an earlier run), the
	// title tapped once it says "touch to start": the main menu.
	static string Menu(string prefs = null, Action saved = null)
	{
		// A null prefs means a new device. The tutorial flag is written only after Fresh, because
		// Fresh points PlayerPrefs at a new file. A restart keeps the earlier file, so the flag is
		// already in it.
		if (prefs == null)
		{
			prefs = Game.Fresh();
			PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		}
		else Game.Restart(prefs);
		Game.Boot();
		// The callback runs after Boot has run Awake but before any frame. Prefs it writes are
		// therefore in place before any code reads them in a later frame.
		if (saved != null) saved();
		// If touchToStart never shows within 600 steps, the loop gives up and the assert below
		// fails. The null check keeps the condition from throwing before staticScript is set.
		for (int i = 0; i < 600 && !(TouchScreen.staticScript != null && TouchScreen.staticScript.touchToStart.activeSelf); i++) EngineHost.Step();
		// The centre of the 1136x640 screen.
		EngineHost.Click(568, 320);
		EngineHost.RunFrames(20);
		Assert.Equal(Common.sceneMainMenu, Application.loadedLevel);
		return prefs;
	}

	// Practice, New, a name, Submit: a new profile and the showroom. Given an earlier run's PlayerPrefs:
	// Practice, Load (to choose map), Play: the saved profile in the showroom.
	static string Showroom(string prefs = null)
	{
		// This is decided before Menu, because Menu replaces a null prefs with the new file's
		// path.
		bool fresh = prefs == null;
		prefs = Menu(prefs);
		// The main menu's Practice button.
		EngineHost.Click(902, 375);
		EngineHost.RunFrames(3);
		if (fresh)
		{
			// The menu buttons' messages are sent straight to MainMenu instead of clicking their
			// widgets.
			Tap("MainMenu", "NewContinue");
			GameObject.Find("UserName").GetComponent<UIInput>().text = "tester";
			Tap("MainMenu", "SubmitStartGame");
		}
		else
		{
			// Load leads to choose map, whose PlayButton then loads the showroom.
			Tap("MainMenu", "LoadContinue");
			EngineHost.RunFrames(3);
			Tap("PlayButton");
		}
		EngineHost.RunFrames(5);
		Assert.Equal(Common.sceneShowroom, Application.loadedLevel);
		return prefs;
	}


	/// <summary>
	/// When several entries match, the last one drawn wins. Last throws if nothing matches, so a
	/// widget that is missing fails the test at this call.
	/// </summary>
	static GuiEntry Drawn(Func<GuiEntry, bool> match) { return EngineHost.GuiRecord.Last(e => match(e)); }

	/// <summary>
	/// The click lands on the centre of the entry's rect. Two frames follow so the next GUI record
	/// shows the result of the click.
	/// </summary>
	static void Click(GuiEntry e)
	{
		EngineHost.Click(e.Rect.x + e.Rect.width / 2, e.Rect.y + e.Rect.height / 2);
		EngineHost.RunFrames(2);
	}

	static void Press(string text) { Click(Drawn(e => e.Kind == "Button" && e.Text == text)); }

	// What an NGUI widget sends when tapped (a click, or the message of a menu button).
	static void Tap(string widget, string message = "OnClick")
	{
		// GameObject.Find sees only active objects. RequireReceiver makes Unity report a message
		// that no component handles, instead of dropping it silently.
		GameObject.Find(widget).SendMessage(message, SendMessageOptions.RequireReceiver);
		EngineHost.RunFrames(2);
	}

	static ShowRoomManager Room() { return GameObject.Find("ShowRoomManager").GetComponent<ShowRoomManager>(); }

	static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	[Fact]
	public void BrowsingTurnsThePedestalAndShowsEachTanksStats()
	{
		Showroom();
		Transform pedestal = GameObject.Find("Pedestal").transform;
		// selectedTankIndex is zero-based while GetFlexibleTankName takes the tank number. Index 2
		// shows tank 3, and after ArrowRight index 3 shows tank 4.
		Assert.Equal(Common.GetFlexibleTankName(3, 0).ToLower(), Label("TankName"));
		foreach (string stat in new[] { "HEALTH", "ATTACK", "HANDLING", "ACCEL", "WEAPON RELOAD" })
			Assert.True(Game.Shows(stat), stat);

		Tap("ArrowRight");
		// Sixty frames let the pedestal finish its turn before the angle is read.
		EngineHost.RunFrames(60);
		Assert.Equal(3, ShowRoomManager.selectedTankIndex);
		// The last argument compares the two values to one decimal place.
		Assert.Equal(136f + 72f, pedestal.localEulerAngles.z, 1);   // the code turns local z to the old y + 72
		Assert.Equal(Common.GetFlexibleTankName(4, 0).ToLower(), Label("TankName"));

		EngineHost.Key(KeyCode.RightArrow);   // the showroom turns back on the right arrow
		EngineHost.RunFrames(60);
		Assert.Equal(2, ShowRoomManager.selectedTankIndex);

		Click(Drawn(e => e.Texture == "TankUpgradeGUI.infoIconTex"));
		Assert.True(Game.Shows(Common.tankSkillDescriptions[3][0]));
		Assert.False(Game.Shows("HEALTH"));
		Tap("SkillButton");
		Assert.True(GameObject.Find("SkillDescription").activeSelf);
	}

	[Fact]
	public void BuyingAnUpgradeWithGoldUnlocksItAndSaves()
	{
		// UnlockPricesGold is indexed from tank number minus one, so [2][2] is tank 3, upgrade 2.
		string prefs = Showroom();
		GameManager.Gold = 12000;
		Tap("UpgradeBtn_2");
		Assert.True(Game.Shows(Common.UnlockPricesGold[2][2].ToString()));
		Assert.True(Game.Shows("TRIAL"));
		Press("BUY");
		Assert.Equal(12000 - Common.UnlockPricesGold[2][2], GameManager.Gold);
		Assert.True(GameManager.IsTankUnlocked(3, 2));
		Assert.False(Room().LockTank.activeSelf);
		Assert.False(Game.Shows("BUY"));

		// This restarts on the same PlayerPrefs file and loads the saved profile. Gold of 2000
		// means 12000 minus a 10000 price, read back after the restart.
		Showroom(prefs);
		Assert.True(GameManager.IsTankUnlocked(3, 2));
		Assert.Equal(2000, GameManager.Gold);
	}

	[Fact]
	public void MissingGoldIsBoughtWithScrewsAtTenGoldEach()
	{
		Showroom();
		// 9975 gold is 25 short of the 10000 price.
		GameManager.Gold = 9975;
		GameManager.Screws = 2;
		Tap("UpgradeBtn_2");
		Press("BUY");
		Assert.True(Game.Shows("Buy the missing 25 Gold?"));
		// The screw count is the missing gold at ten gold a screw, rounded up: 25 / 10 gives 3.
		GuiEntry screws = Drawn(e => e.Kind == "Label" && e.Text == "3");   // 25 gold needs 3 screws
		// The buy-with-screws button is the one whose rect holds the centre of the "3" label.
		Click(Drawn(e => e.Kind == "Button" && e.Rect.Contains(screws.Rect.center)));
		Assert.True(Game.Shows("Not enough Screw"));   // 2 screws are too few
		Assert.False(GameManager.IsTankUnlocked(3, 2));
		Press("CANCEL");

		GameManager.Screws = 5;
		Tap("UpgradeBtn_2");   // a second tap on the shown locked upgrade asks again
		Press("BUY");
		Click(Drawn(e => e.Kind == "Button" && e.Rect.Contains(Drawn(l => l.Text == "3").Rect.center)));
		Assert.True(GameManager.IsTankUnlocked(3, 2));
		Assert.Equal(2, GameManager.Screws);
		// Three screws buy 30 gold, not 25. The extra 5 stays: 9975 + 30 - 10000 = 5. The screws
		// go from 5 to 2.
		Assert.Equal(9975 + 30 - 10000, GameManager.Gold);
	}

	[Fact]
	public void ScrewPricedUpgradesArePaidInScrews()
	{
		Showroom();
		// Each turn needs 60 frames of animation. Two left turns take selectedTankIndex from 2 to
		// 0, which is tank 1, priced at UnlockPricesScrew[0].
		Tap("ArrowLeft");   // to tank 1: its upgrade 3 costs screws and needs no token
		EngineHost.RunFrames(60);
		Tap("ArrowLeft");
		EngineHost.RunFrames(60);
		GameManager.Screws = 1500;
		Tap("UpgradeBtn_3");
		Assert.False(Common.requireTokensToBuy[1][3]);
		Assert.True(Game.Shows(Common.UnlockPricesScrew[0][3].ToString()));
		Press("BUY");
		Assert.True(GameManager.IsTankUnlocked(1, 3));
		Assert.Equal(1500 - Common.UnlockPricesScrew[0][3], GameManager.Screws);
	}

	[Fact]
	public void TokenGatedUpgradesNeedFiveTokensThenTheGoldPrice()
	{
		Showroom();
		GameManager.Gold = 3000;
		Tap("UpgradeBtn_1");   // tank 3 upgrade 1: Common.requireTokensToBuy
		Assert.True(Game.Shows("T301"));
		// The token count over the five required. BUY is not drawn until the count is reached.
		Assert.True(Game.Shows("0/5"));
		Assert.False(Game.Shows("BUY"));

		GameManager.SetTokenForTank(3, 1, 5);
		// One frame lets the panel redraw with the new token count before BUY is looked for.
		EngineHost.RunFrames(1);
		Press("BUY");
		Assert.True(GameManager.IsTankUnlocked(3, 1));
		Assert.Equal(3000 - Common.UnlockPricesGold[2][1], GameManager.Gold);
		// Buying does not spend the tokens; the count stays at 5.
		Assert.Equal(5, GameManager.GetTokenForTank(3, 1));
	}

	[Fact]
	public void TheTrialIsUsedUpByOneRace()
	{
		string prefs = Showroom();
		// Map index 3 leads to scene 4 when Play is pressed below.
		GameManager.CurrentMapIndex = 3;
		Tap("UpgradeBtn_2");
		Press("TRIAL");
		Assert.True(GameManager.IsTankTrial(3, 2));
		Assert.False(Room().LockTank.activeSelf);

		Tap("NextButton");   // Play: the race starts with the trial tank
		Assert.Equal(4, GameManager.CurrentSceneIndex);
		Assert.False(GameManager.IsTankTrial(3, 2));

		// After a restart the upgrade offers only BUY. The used trial was saved and is not offered
		// again.
		Showroom(prefs);
		Tap("UpgradeBtn_2");
		Assert.False(Game.Shows("TRIAL"));
		Assert.True(Game.Shows("BUY"));
	}

	[Fact]
	public void UpgradeAddsTenToOneStatForTheGoldPrice()
	{
		Showroom();
		// The first stat upgrade costs 100 gold, so 1000 becomes 900.
		GameManager.Gold = 1000;
		TankStat stat = GameManager.UserTankStats[3, 0];
		int before = stat.currentMaxHP + stat.currentAttack + stat.currentCooldownReduction;
		Click(Drawn(e => e.Text == "UPGRADE"));   // the button under the label
		Assert.True(Game.Shows("Do you want to upgrade tank for 100 Gold"));
		Press("OK");
		// At 50 frames a second, 2.5 s is 125 frames; 130 leaves a small margin.
		EngineHost.RunFrames(130);   // the 2.5 s blink
		Assert.Equal(900, GameManager.Gold);
		Assert.Equal(1, stat.upgradeTimes);
		// One upgrade adds 10 to exactly one of the three stats, so their sum rises by 10.
		Assert.Equal(before + 10, stat.currentMaxHP + stat.currentAttack + stat.currentCooldownReduction);
		Assert.True(Game.Shows("HEALTH + 1") || Game.Shows("ATTACK + 1") || Game.Shows("WEAPON RELOAD + 1"));
	}

	[Fact]
	public void StatUpgradesArePricedInGoldThenScrewsAndCapped()
	{
		// Boot alone, with no frame run, leaves GameManager ready for the TankStat calls below.
		Game.Fresh();
		Game.Boot();
		GameManager.Gold = 100000;
		GameManager.Screws = 100000;
		TankStat stat = new TankStat(1, 0);   // headroom for more than twelve steps
		int steps = 0;
		// The loop runs until the caps stop further gains. For tank 1, upgrade 0, that is after 12
		// steps.
		while (stat.CanGainStat())
		{
			// Steps 0 to 6 are priced in gold; from step 7 on, screws are required.
			Assert.Equal(steps >= 7, stat.IsRequireScrewToUpgrade());
			stat.RandomStatGain();
			steps++;
		}
		Assert.Equal(12, steps);
		Assert.Equal(100000 - Common.UpgradeGoldPrices.Sum(), GameManager.Gold);
		Assert.Equal(100000 - Common.UpgradeScrewPrices.Take(13).Sum(), GameManager.Screws);
		Assert.True(stat.currentMaxHP <= stat.maxMaxHP && stat.currentAttack <= stat.maxAttack
			&& stat.currentCooldownReduction <= stat.maxCooldownReduction);

		TankStat small = new TankStat(1, 4);   // less headroom than twelve steps
		// Integer division drops partial steps. For example, a stat 15 below its cap adds only one
		// 10-point step.
		int room = (small.maxMaxHP - small.currentMaxHP) / 10 + (small.maxAttack - small.currentAttack) / 10 + small.maxCooldownReduction / 10;
		for (steps = 0; small.CanGainStat(); steps++) small.RandomStatGain();
		Assert.True(room < 12);
		Assert.Equal(room, steps);
	}

	[Fact]
	public void ShopPurchasesGoToBillingWhichAnswersUnpaid()
	{
		Showroom();
		foreach (string item in new[] { "_1000ScrewTex", "_5000ScrewTex", "removeAdsTex" })
		{
			// The gold corner button at (48, 48) opens the shop.
			Click(Drawn(e => e.Kind == "Button" && e.Rect.x == 48 && e.Rect.y == 48));   // the gold corner
			Click(Drawn(e => e.Texture == "ShowRoomManager." + item));
			EngineHost.RunFrames(20);
			Assert.True(Game.Shows("purchase not completed"), item);
			Press("OK");
			Assert.False(Game.Shows("purchase not completed"));
		}
		// Nothing was granted: no screws arrived and ads stay enabled.
		Assert.Equal(0, GameManager.Screws);
		Assert.True(GameManager.IsAdEnabled);
	}

	[Fact]
	public void ShopRetriesTheProductListBeforeBuying()
	{
		// An offline device (no backend to reach): the new profile's showroom as the menu loads it.
		Game.Fresh();
		// With no proxy, the backend cannot be reached.
		EngineHost.HttpProxy = null;
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		EngineHost.RunFrames(2);
		// The profile is made and the showroom loaded directly, skipping the menu panels.
		GameManager.StaticSript.CreateNewProfile("tester");
		GameManager.LoadScene(Common.sceneShowroom);
		EngineHost.RunFrames(5);
		// Setting this flag makes the shop act as if the store's product list is still pending.
		GameManager.IsRequestingProduct = true;   // the store's list has not come yet
		Click(Drawn(e => e.Kind == "Button" && e.Rect.x == 48 && e.Rect.y == 48));
		Click(Drawn(e => e.Texture == "ShowRoomManager._1000ScrewTex"));
		EngineHost.RunFrames(20);
		Assert.True(Game.Shows("press Retry"));
		Press("RETRY");
		EngineHost.RunFrames(2);
		// RETRY clears the pending flag, so the next buy goes on to billing.
		Assert.False(GameManager.IsRequestingProduct);
		Press("CANCEL");
		Click(Drawn(e => e.Texture == "ShowRoomManager._1000ScrewTex"));
		EngineHost.RunFrames(20);
		Assert.True(Game.Shows("purchase not completed"));
	}

	[Fact]
	public void ChooseMapPicksMapAndDifficultyThenPlayAndBackLoadTheirScenes()
	{
		Showroom();
		Tap("BackButton");   // the showroom's BACK leads to choose map
		EngineHost.RunFrames(3);
		Assert.Equal(Common.sceneChooseMap, Application.loadedLevel);
		Assert.Equal(Common.titleChooseMap[0], Label("MapTitle"));
		// Each map turn needs 30 frames before the title label changes.
		Tap("ArrowRight");
		EngineHost.RunFrames(30);
		Assert.Equal(Common.titleChooseMap[1], Label("MapTitle"));
		// [7F7F7F] is an NGUI colour tag around the word Lap.
		Assert.Equal(Common.lapNosByMap[(int)MapCode.City] + " [7F7F7F]Lap", Label("Laps"));
		EngineHost.Key(KeyCode.RightArrow);
		EngineHost.RunFrames(30);
		Assert.Equal(Common.titleChooseMap[2], Label("MapTitle"));
		foreach (string d in new[] { "Easy", "Normal", "Hard", "Insane" })
		{
			Tap(d);
			// Difficulty follows the button order: Easy is 0 and Insane is 3.
			Assert.Equal(Array.IndexOf(new[] { "Easy", "Normal", "Hard", "Insane" }, d), GameManager.Difficulty);
		}
		Tap("PlayButton");
		EngineHost.RunFrames(3);
		Assert.Equal(Common.sceneShowroom, Application.loadedLevel);
		// Two right turns from map 0 left map index 2 selected.
		Assert.Equal(2, GameManager.CurrentMapIndex);

		GameManager.LoadScene(Common.sceneChooseMap);
		EngineHost.RunFrames(5);
		Tap("BackButton");
		EngineHost.RunFrames(3);
		Assert.Equal(Common.sceneMainMenu, Application.loadedLevel);
	}

	[Fact]
	public void ComingSoonMapsCannotBePlayed()
	{
		Showroom();
		GameManager.LoadScene(Common.sceneChooseMap);
		EngineHost.RunFrames(5);
		GameObject.Find("ChooseMapManager").SendMessage("ClickMap7ComingSoon", SendMessageOptions.RequireReceiver);
		EngineHost.RunFrames(30);
		// A coming-soon map leaves the play label empty, and Play then stays on choose map.
		Assert.Equal("", Label("PlayLabel"));
		Tap("PlayButton");
		EngineHost.RunFrames(3);
		Assert.Equal(Common.sceneChooseMap, Application.loadedLevel);
	}

	[Fact]
	public void CurrencyPanelAndProgressFollowTheProfile()
	{
		Showroom();
		GameManager.Gold = 1000;
		GameManager.Screws = 50;
		EngineHost.RunFrames(10);
		GameManager.Gold = 1300;   // as a reward and a purchase would
		GameManager.Screws = 45;
		EngineHost.RunFrames(10);
		// Ten frames after the change, the panel shows a value strictly between the old and new
		// gold, which shows it counts up.
		Assert.Contains(EngineHost.GuiRecord, e => int.TryParse(e.Text, out int n) && n > 1000 && n < 1300);   // counting up
		EngineHost.RunFrames(250);
		Assert.Contains(EngineHost.GuiRecord, e => e.Kind == "Label" && e.Text == "1300");
		Assert.Contains(EngineHost.GuiRecord, e => e.Kind == "Label" && e.Text == "45");
		EngineHost.RunFrames(200);
		// At 50 frames a second, 200 frames is 4 s, past the 3 s after which the panel hides.
		Assert.DoesNotContain(EngineHost.GuiRecord, e => e.Text == "1300");   // hidden after 3 s unchanged

		int progress = PlayerData.LoadProgress();
		TotalProgressManager.GainProgress(1000);
		EngineHost.RunFrames(100);
		Assert.Equal(progress + 1000, PlayerData.LoadProgress());
		// Progress is shown in thousandths of a percent. For example, 2500 progress is drawn as
		// "2.5%".
		Assert.True(Game.Shows((progress + 1000) / 1000f + "%"));
		EngineHost.RunFrames(200);
		Assert.False(Game.Shows("%"));
	}

	static DateTime PickTime()
	{
		// The stored pick time has minute precision, which is why the checks allow a window from
		// -1 to 2 minutes.
		return DateTime.ParseExact(EncryptedPlayerPrefs.GetString("updateDailyMissionTime"), "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void DailyMissionsArePickedEasyMiddleHardAndRenewedAfterADay()
	{
		string prefs = Game.Fresh();
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		// 300 frames is 6 s at 50 frames a second.
		EngineHost.RunFrames(300);   // the mission file is read 5 s after the start
		var missions = DailyMissionsManager.RunningMissions;
		Assert.Equal(3, missions.Select(m => m.missionID).Distinct().Count());
		Assert.Equal(0, missions[0].difficulty);
		// The middle mission is at least MEDIUM and below VERY_DIFFICULT.
		Assert.InRange(missions[1].difficulty, (int)Difficulty.MEDIUM, (int)Difficulty.VERY_DIFFICULT - 1);
		Assert.Equal((int)Difficulty.VERY_DIFFICULT, missions[2].difficulty);
		Assert.Equal(missions.Select(m => m.missionID), PlayerData.GetRunningMissionIDList());
		Assert.InRange((DateTime.Now - PickTime()).TotalMinutes, -1, 2);

		string kept = EncryptedPlayerPrefs.GetString("running_mission_");
		foreach (int hours in new[] { 23, 25 })
		{
			EncryptedPlayerPrefs.SetString("updateDailyMissionTime", DateTime.Now.AddHours(-hours).ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
			// These prefs reach the file through the last frame that Game.Restart steps before the
			// reset.
			EncryptedPlayerPrefs.SetInt("MISSION_" + missions[0].missionID + "_PROGRESS", 7);
			Game.Restart(prefs);
			Game.Boot();
			EngineHost.RunFrames(300);
			missions = DailyMissionsManager.RunningMissions;
			Assert.Equal(3, missions.Count);
			// After 23 hours the list and its progress are kept. After 25 hours the missions are
			// picked again and the pick time is renewed.
			if (hours == 23)
			{
				Assert.Equal(kept, EncryptedPlayerPrefs.GetString("running_mission_"));
				// The progress of 7 written before the restart is read back into the first
				// mission.
				Assert.Equal("7/", missions[0].GetProgressLabel().Substring(0, 2));
			}
		}
		Assert.InRange((DateTime.Now - PickTime()).TotalMinutes, -1, 2);   // picked anew
		Assert.Equal(0, missions[0].difficulty);
		Assert.Equal((int)Difficulty.VERY_DIFFICULT, missions[2].difficulty);
	}

	[Fact]
	public void DailyButtonShowsTheDaysMissionsThatGameEventsFillAndPayOnce()
	{
		Menu(null, () =>
		{
			// Today's missions, picked on an earlier launch: Marathon (1) easy, 9 middle, 23 the hardest.
			EncryptedPlayerPrefs.SetString("updateDailyMissionTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
			// The running list holds mission IDs, each followed by ";;;".
			EncryptedPlayerPrefs.SetString("running_mission_", "1;;;9;;;23;;;");
			EncryptedPlayerPrefs.SetInt("MISSION_9_DIFFICULTY", 1);
			EncryptedPlayerPrefs.SetInt("MISSION_23_DIFFICULTY", 3);
		});
		// The daily button, clicked before the 5 s read, so only the loading dialog can show.
		EngineHost.Click(215, 305);   // the Daily button, before the mission file is read (5 s after the start)
		EngineHost.RunFrames(3);
		Assert.True(Game.Shows("Loading missions"));
		Press("OK");
		// The test waits until the mission file has been read before opening Daily again.
		for (int i = 0; i < 300 && !DailyMissionsManager.HasRunningMission(); i++) EngineHost.Step();
		EngineHost.Click(215, 305);
		EngineHost.RunFrames(3);
		Assert.True(Game.Shows("Marathon I") && Game.Shows("Champion of HP Dock II") && Game.Shows("Normal Hunter IV"));
		Assert.True(Game.Shows("Travel 1000 meters"));
		Assert.True(Game.Shows("0/1000"));

		// 600.5 + 400 = 1000.5 metres, which fills the 1000-metre goal.
		GameModel.OnPlayerTravelled(600.5f);   // what a race reports as the player drives
		GameModel.OnPlayerTravelled(400f);
		EngineHost.RunFrames(2);
		Assert.True(Game.Shows("1000/1000"));
		int gold = GameManager.Gold;
		// The collect button is the last textless button drawn above y 200.
		GuiEntry collect = Drawn(e => e.Kind == "Button" && string.IsNullOrEmpty(e.Text) && e.Rect.y < 200);
		Click(collect);
		Assert.Equal(gold + 100, GameManager.Gold);
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("MISSION_1_CLAIMED"));
		// Clicking a claimed mission's button again pays nothing.
		Click(collect);   // claimed: the button is gone
		Assert.Equal(gold + 100, GameManager.Gold);
		Press("BACK");
		Assert.Equal(MainMenuState.main, MainMenuManager.ShowState);
	}
}
