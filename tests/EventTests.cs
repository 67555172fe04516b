// The timed events over the Parse stand-in (seeded with a running race event and a running deathmatch event).
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

public class EventTests
{
	const string Race = "Many little makes a mickle", Deathmatch = "The strongest of them all";

	// The event board's buttons, in screen coordinates (its 920x640 window is centred on the 1136x640 screen).
	const float ButtonY = 597, BackX = 276, EnterX = 861, RankingX = 568, CollectY = 502;
	static float TabX(int i) { return 444 + 145 * i; }
	static float CollectX(int i) { return 298 + 170.75f * i; }

	// Launched as a returning player (the tutorial played) and tapped through the title into the menu.
	static void LaunchToMenu()
	{
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		for (int i = 0; i < 600 && Application.loadedLevel != 1; i++) { Frames(1); if (i % 50 == 49) Click(568, 320); }
		Frames(5);
	}

	// A new player: a profile made in the menu's Practice panel (which goes on to the showroom), then launched
	// again to the menu, whose event button shows now; the events are loaded at boot.
	static void NewPlayer(string prefs)
	{
		LaunchToMenu();
		Click(902, 375);
		GameObject.Find("MainMenu").SendMessage("NewContinue", SendMessageOptions.RequireReceiver);
		GameObject.Find("UserName").GetComponent<UIInput>().text = "alice";
		GameObject.Find("MainMenu").SendMessage("SubmitStartGame", SendMessageOptions.RequireReceiver);
		Frames(3);
		Game.Restart(prefs);
		LaunchToMenu();
	}

	static void EventButton() { Click(233, 208); Frames(3); }

	static void Frames(int n) { EngineHost.RunFrames(n); }
	static void Click(float x, float y) { EngineHost.Click(x, y); Frames(3); }
	static void Scene(int index) { GameManager.LoadScene(index); Frames(5); }
	static bool Drawn(string text) { return EngineHost.GuiRecord.Any(e => e.Text == text); }
	static List<string> Names() { return EventManager.CurrentEventList.Select(e => e.eventName).ToList(); }

	static List<ParseObject> Rows(string cls, string key, object value)
	{
		return ParseObject.GetQuery(cls).WhereEqualTo(key, value).FindAsync().Result.ToList();
	}

	static void Save(string cls, params (string key, object value)[] fields)
	{
		ParseObject o = new ParseObject(cls);
		foreach (var f in fields) o.Add(f.key, f.value);
		o.SaveAsync();
	}

	// An event as the game's admin would add it: its detail and its entry in event_list.
	static void AddEvent(string name, int mode, string category, DateTime start, DateTime end)
	{
		Save("event_detail", ("eventName", name), ("eventDescription", "d"), ("progressLabel", "p"), ("gameMode", mode),
			("eventCategory", category), ("goal", "1...2...3...4"), ("progressRewards", "GOLD:1...GOLD:2...GOLD:3...GOLD:4"),
			("rankRanges", "1-1"), ("rankRewards", "GOLD:5"));
		Save("event_list", ("eventName", name), ("timeMultiplier", 1), ("isRunning", true), ("startDate", start), ("endDate", end));
	}

	[Fact]
	public void EventButtonShowsTheRunningEvents()
	{
		NewPlayer(Game.Fresh());
		Assert.Equal(new[] { Race, Deathmatch }, Names());
		EventButton();
		Assert.Equal(Common.sceneEvent, Application.loadedLevel);
		Assert.True(Drawn("Race on any track and pick up every coin you can. All the gold you collect counts."));
		foreach (string s in new[] { "Gold collected: 0", "1 days", "100", "300", "600", "1000", "200", "5", "500", "T301x1" })
			Assert.True(Drawn(s), s);

		Click(TabX(1), 20);
		Assert.True(Drawn("Enter the deathmatch arena and be the last tank standing. Every win scores a point."));
		foreach (string s in new[] { "Deathmatch wins: 0", "5 days", "2", "6", "10", "20", "600", "40", "T402x2" })
			Assert.True(Drawn(s), s);   // timeMultiplier 2 doubles goals and gold/screw rewards
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnUnknownEventNameLoadsBesideTheOthersAndOneWithoutDetailIsSkipped()
	{
		string prefs = Game.Fresh();
		DateTime start = new DateTime(2014, 12, 1, 0, 0, 0, DateTimeKind.Utc), end = new DateTime(2015, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		Save("event_list", ("eventName", "No detail"), ("timeMultiplier", 1), ("isRunning", true), ("startDate", start), ("endDate", end));
		AddEvent("Bonus weekend", 0, "GOLD", start, end);
		NewPlayer(prefs);
		Assert.Equal(new[] { Race, Deathmatch, "Bonus weekend" }, Names());   // SetEvent finds no rule for it
		EventButton();
		Click(TabX(2), 20);
		Assert.Equal(Common.sceneEvent, Application.loadedLevel);
		Assert.True(Drawn("d"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// The car drives into the object (no physics runs: the trigger callback the physics engine would call).
	static void Enter(Car car, string name)
	{
		car.transform.position = GameObject.Find(name).transform.position;
		car.gameObject.SendMessage("OnTriggerEnter", GameObject.Find(name).GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
		Frames(1);
	}

	// ENTER on the board's first event (the race event), the showroom's NEXT, then the race: the coins of the
	// first group, the laps to the finish line.
	static void RaceTheEvent()
	{
		Click(EnterX, ButtonY);
		Assert.Equal(Common.sceneShowroom, Application.loadedLevel);
		Frames(30);
		GameObject.Find("NextButton").SendMessage("OnClick", SendMessageOptions.RequireReceiver);   // a random track
		Frames(5);
		Assert.InRange(Application.loadedLevel, 4, 9);
		for (int i = 0; i < 600 && !GameModel.IsGameStarted; i++) Frames(1);
		Car player = GameModel.PlayerCar;
		Enter(player, "MoneyEnter0");
		foreach (MoneyItem coin in ((MoneyGroup)UnityEngine.Object.FindObjectsOfType(typeof(MoneyGroup))[0]).goldItems)
			Enter(player, coin.name);
		for (int lap = 0; lap < GameModel.LapNo; lap++)
			for (int i = 0; i < GameObject.Find("CheckPoints").transform.childCount; i++) Enter(player, "Checkpoint" + i);
		Assert.True(player.IsFinished);
	}

	[Fact]
	public void EnteringAnEventRacesAndSendsTheScore()
	{
		string prefs = Game.Fresh();
		NewPlayer(prefs);
		EventButton();
		RaceTheEvent();
		Assert.True(EventManager.IsPlayingInEvent);
		int score = EventManager.CurrentEvent.eventScore;
		Assert.True(score > 0);                                                   // event005: the gold collected
		ParseObject row = Assert.Single(Rows("event_ranking", "name", "alice"));  // sent at the finish
		Assert.Equal(score, row.Get<int>("score"));
		Assert.Equal("rcEvent001", row.Get<string>("running_event_id"));

		Game.Restart(prefs);
		LaunchToMenu();
		EventButton();
		Assert.True(Drawn("Gold collected: " + score));

		Click(TabX(1), 20);   // the deathmatch event plays in the deathmatch arena
		Click(EnterX, ButtonY);
		Frames(30);
		GameObject.Find("NextButton").SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		Frames(5);
		Assert.Equal(Common.sceneDeathMap, Application.loadedLevel);
	}

	[Fact]
	public void ReachedGoalsGrantTheirRewardsOnce()
	{
		string prefs = Game.Fresh();
		Save("event_ranking", ("deviceID", SystemInfo.deviceUniqueIdentifier), ("name", "alice"), ("score", 1000),
			("running_event_id", "rcEvent001"), ("isReceiveReward", false));   // what this device sent before
		NewPlayer(prefs);
		EventButton();
		Assert.True(Drawn("Gold collected: 1000"));
		int gold = GameManager.Gold, screws = GameManager.Screws, medals = GameManager.MedalCount;

		for (int i = 0; i < 4; i++) Click(CollectX(i), CollectY);
		Assert.Equal(gold + 200 + 500, GameManager.Gold);
		Assert.Equal(screws + 5, GameManager.Screws);
		Assert.Equal(1, GameManager.GetTokenForTank(3, 1));
		Assert.Equal(medals + 1, GameManager.MedalCount);
		Click(CollectX(0), CollectY);
		Assert.Equal(gold + 700, GameManager.Gold);

		Game.Restart(prefs);
		LaunchToMenu();
		EventButton();
		Click(CollectX(0), CollectY);
		Assert.Equal(gold + 700, GameManager.Gold);
	}

	[Fact]
	public void RankingListsScoresAndTheEndGrantsTheRankRewardOnce()
	{
		string prefs = Game.Fresh();
		Save("event_ranking", ("deviceID", "dev-bob"), ("name", "bob"), ("score", 500), ("running_event_id", "rcEvent001"), ("isReceiveReward", false));
		Save("event_ranking", ("deviceID", "dev-carol"), ("name", "carol"), ("score", 1), ("running_event_id", "rcEvent001"), ("isReceiveReward", false));
		NewPlayer(prefs);
		EventButton();
		RaceTheEvent();
		Frames(750);                    // 15 s on: the results
		Scene(Common.sceneEvent);       // the showroom's back in an event
		Click(BackX, ButtonY);          // back in the menu, the events are asked for again
		Frames(5);
		EventButton();
		Click(RankingX, 589);
		List<string> texts = EngineHost.GuiRecord.Select(e => e.Text).Where(t => !string.IsNullOrEmpty(t)).ToList();
		int bob = texts.IndexOf("bob"), alice = texts.IndexOf("alice", bob + 1), carol = texts.IndexOf("carol");
		Assert.True(bob >= 0 && bob < alice && alice < carol, string.Join("|", texts));
		Assert.Equal(2, EventManager.CurrentEvent.userRank);

		// The player comes back after the event's end: rank 2 is in the range 2-3, whose reward is 600 gold.
		Game.Restart(prefs);
		ParseStore.ClockStart = new DateTime(2014, 12, 23, 0, 0, 0, DateTimeKind.Utc);
		Game.Boot();
		Frames(5);    // the profile loaded, the events not asked for yet
		int gold = GameManager.Gold;
		Frames(60);   // on the title, the popup
		Assert.True(Drawn("EVENT\n" + Race + " #2"));
		Assert.Equal(gold + 600, GameManager.Gold);
		Assert.True(Rows("event_ranking", "name", "alice")[0].Get<bool>("isReceiveReward"));
		Game.Restart(prefs);
		LaunchToMenu();
		Assert.Equal(gold + 600, GameManager.Gold);
	}

	[Fact]
	public void ServerTimeKeepsEventStartAndEndInForce()
	{
		string prefs = Game.Fresh();
		AddEvent("Collect Santa Coin", 0, "SCREW", new DateTime(2014, 12, 21, 0, 0, 0, DateTimeKind.Utc), new DateTime(2014, 12, 31, 0, 0, 0, DateTimeKind.Utc));
		NewPlayer(prefs);
		Assert.Equal(new[] { Race, Deathmatch }, Names());
		EventButton();
		ParseStore.ClockStart = ParseStore.ClockStart.AddDays(2);   // the server's clock is two days on from the player's
		float frameTime = EngineHost.FrameTime;
		EngineHost.FrameTime = 0.5f;
		try
		{
			Frames(50);
			Assert.True(Drawn("1 days"));   // not asked again yet
			Frames(80);
			Assert.True(GameManager.CurrentParseTime > new DateTime(2014, 12, 22, 12, 0, 0));
			Click(BackX, ButtonY);
			Frames(10);
		}
		finally { EngineHost.FrameTime = frameTime; }
		Assert.Equal(new[] { Deathmatch, "Collect Santa Coin" }, Names());
	}
}
