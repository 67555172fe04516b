// Races: a new profile's showroom, its Play (the map chosen as choose map leaves it), run by the
// frame loop, clicked through the HUD's GUI; no physics runs, so a car entering a checkpoint or a pickup
// is the OnTriggerEnter call the physics engine would make.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RaceTests
{
	// A new profile's showroom (tank 3), then its Play with the map and difficulty choose map leaves (map: 0
	// the Grand Prix, 3 scene 4, 2 scene 5, 5 scene 6), or the deathmatch the menu's Deathmatch sets.
	static string StartRace(int mapIndex, bool deathmatch = false, int difficulty = 0)
	{
		string prefs = Game.Fresh();
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		EngineHost.RunFrames(2);
		GameManager.StaticSript.CreateNewProfile("alice");
		GameManager.CurrentMapIndex = mapIndex;
		GameManager.IsDeathMap = deathmatch;
		GameManager.Difficulty = difficulty;
		GameManager.LoadScene(Common.sceneShowroom);
		EngineHost.RunFrames(5);
		GameObject.Find("NextButton").SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		EngineHost.RunFrames(3);
		return prefs;
	}

	// The car drives into the object: it is there, and the physics engine calls its trigger callback.
	static void Enter(Car car, string name)
	{
		GameObject target = GameObject.Find(name);
		car.transform.position = target.transform.position;
		car.gameObject.SendMessage("OnTriggerEnter", target.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
		EngineHost.Step();
	}

	static void DriveLaps(Car car, int laps)
	{
		int checkpoints = GameObject.Find("CheckPoints").transform.childCount;
		for (int lap = 0; lap < laps; lap++)
			for (int i = 0; i < checkpoints; i++) Enter(car, "Checkpoint" + i);
	}

	// Clicks the control drawn last frame with this text or texture.
	static void Click(string textOrTexture)
	{
		GuiEntry e = EngineHost.GuiRecord.Last(x => x.Text == textOrTexture || x.Texture == textOrTexture);
		EngineHost.Click(e.Rect.center.x, e.Rect.center.y);
		EngineHost.RunFrames(2);
	}

	static bool Drawn(string textOrTexture)
	{
		return EngineHost.GuiRecord.Any(x => x.Text == textOrTexture || x.Texture == textOrTexture);
	}

	static bool EngineStarted(Car car)
	{
		return (bool)typeof(Car).GetField("isEngineStarted", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(car);
	}

	// The pause button (its texture changes while it glows).
	static void ClickPause()
	{
		GuiEntry e = EngineHost.GuiRecord.Last(x => x.Kind == "Button" && x.Texture != null && x.Texture.Contains("pause"));
		EngineHost.Click(e.Rect.center.x, e.Rect.center.y);
		EngineHost.RunFrames(2);
	}

	[Fact]
	public void SingleRaceCountsLapsAndPaysByPlace()
	{
		string prefs = StartRace(3);
		Assert.Equal(4, Application.loadedLevel);
		bool[] counted = new bool[3];
		for (int i = 0; i < 400 && !GameModel.IsGameStarted; i++)
		{
			EngineHost.Step();
			for (int n = 0; n < 3; n++) counted[n] |= Drawn("GamePresentation.countingNumberTexes" + n);
		}
		Assert.All(counted, Assert.True);                                  // 3, 2, 1
		EngineHost.Step();
		Assert.True(Drawn("GamePresentation.countingNumberTexes3"));       // GO
		Assert.Equal(5, GameModel.AllCars.Count);
		Assert.All(GameModel.AllCars, car => Assert.True(EngineStarted(car)));
		DailyMissionsManager.RunningMissions.Add(GameManager.GetMissionByID(9));   // win a race on map 1

		// Each AI steers toward its next way point: the side it holds follows where that point lies.
		Car ai = GameModel.LivingAICars[0];
		Vector3 toFirst = GameObject.Find("WayPoint0").transform.position - ai.transform.position;
		ai.transform.forward = Quaternion.Euler(0f, 45f, 0f) * toFirst;      // the way point on its left
		Game.RunUntil(() => ai.carController.IsHoldingTurnLeft, 50);            // a car ahead of the player checks less often
		Enter(ai, "WayPoint0");
		Vector3 toNext = GameObject.Find("WayPoint1").transform.position - ai.transform.position;
		ai.transform.forward = Quaternion.Euler(0f, -45f, 0f) * toNext;      // the next on its right
		Game.RunUntil(() => ai.carController.IsHoldingTurnRight, 50);
		Car last = GameModel.RankCars[4];                                  // the last car, fast: its checks come sooner, but it still holds a turn
		Vector3 toWay = GameObject.Find("WayPoint0").transform.position - last.transform.position;
		last.transform.forward = Quaternion.Euler(0f, -45f, 0f) * toWay;     // the way point on its right
		last.carRigidbody.velocity = 50f * last.transform.forward;
		Game.RunUntil(() => last.carController.IsHoldingTurnRight, 50);
		last.carRigidbody.velocity = Vector3.zero;
		Game.RunUntil(() => !ai.IsReseting, 200);                           // back from the reset it took standing still
		toNext = GameObject.Find("WayPoint1").transform.position - ai.transform.position;
		toNext.y = 0f;
		ai.transform.forward = toNext;                                     // straight at its way point: no turn to hold
		ai.carRigidbody.velocity = 10f * ai.transform.forward;
		EngineHost.RunFrames(20);
		Assert.False(ai.carController.IsHoldingTurnLeft || ai.carController.IsHoldingTurnRight);
		GameObject wall = new GameObject("Wall");                          // a slanted wall ahead: it steers round
		wall.layer = Common.layerObstacle;
		wall.AddComponent<BoxCollider>().size = new Vector3(6f, 4f, 0.5f);
		wall.transform.position = ai.transform.position + 3f * ai.transform.forward;
		wall.transform.rotation = Quaternion.LookRotation(Quaternion.Euler(0f, 30f, 0f) * toNext);
		Game.RunUntil(() => ai.carController.IsHoldingTurnLeft || ai.carController.IsHoldingTurnRight, 100);
		UnityEngine.Object.Destroy(wall);
		ai.carRigidbody.velocity = Vector3.zero;

		Car player = GameModel.PlayerCar;
		Enter(player, "Checkpoint0");
		Enter(player, "Checkpoint1");
		Assert.Equal(0, player.currentRank);                               // ahead of the others
		Enter(player, "Checkpoint2");
		Enter(player, "Checkpoint3");                                      // the line
		Assert.Equal(2, player.Lap);
		DriveLaps(player, GameModel.LapNo - 1);
		Assert.True(player.IsFinished);
		Assert.Equal(player, GameModel.ResultCar[0]);
		Assert.Equal(5, GameModel.ResultCar.Count);                        // the others' times are predicted

		Game.RunUntil(() => Drawn("Next"), 1500);
		Assert.True(Drawn("alice"));
		int gold = GameManager.Gold;                                       // with what achievements paid
		Click("Next");
		Assert.Equal(gold + Common.GoldWinBonus[0], GameManager.Gold);
		Assert.True(GameManager.StarNumberForMaps[0] >= 1);
		Assert.True(DailyMissionsManager.RunningMissions.Last().CanClaimedReward());
		int time = player.FinishTime;

		Game.Restart(prefs);
		Game.Boot();
		GameManager.ProfileID = "alice";
		PlayerData.LoadProfile("alice");
		Assert.Equal(gold + Common.GoldWinBonus[0], GameManager.Gold);
		Assert.True(GameManager.StarNumberForMaps[0] >= 1);
		Assert.Equal(time, PlayerData.LoadMinTimeByMap(0));
	}

	// The HUD's reset button puts the car back 2 units over its last checkpoint, facing the track, and restarts
	// its engine; an AI car standing still for 2 s is put back the same way; both take ailments afterwards. In
	// the deathmatch the button's self reset leaves the car where it stands.
	[Fact]
	public void ResetPutsTheCarBackOverItsCheckpoint()
	{
		StartRace(3);
		Game.RunUntil(() => GameModel.IsGameStarted, 400);
		Car player = GameModel.PlayerCar, ai = GameModel.LivingAICars[0];
		Enter(player, "Checkpoint0");
		Enter(player, "Checkpoint1");
		player.transform.position = new Vector3(0f, 0f, 0f);               // off the track, inside the loop
		Click("Textures/Ingame/reset_button");
		foreach (Car car in new[] { player, ai })
		{
			Checkpoint checkpoint = car.CurrentCheckPointTranform;
			Vector3 back = checkpoint.transform.position + new Vector3(0f, 2f, 0f);
			Game.RunUntil(() => (car.transform.position - back).sqrMagnitude < 1e-4f, 200);
			Assert.True(Vector3.Angle(Quaternion.Euler(checkpoint.eulerReset) * Vector3.forward, car.transform.forward) < 0.1f);
			Game.RunUntil(() => !car.IsReseting && EngineStarted(car), 200);
			Ailment stun = new Ailment((int)AilmentEnum.Stun);
			stun.EffectDuration = 1f;
			car.AddAilment(stun);
			Assert.True(car.ContainsAilment(AilmentEnum.Stun));
		}
		Assert.Equal("Checkpoint1", player.CurrentCheckPointTranform.name);

		StartRace(3, true);
		Game.RunUntil(() => GameModel.IsGameStarted, 400);
		player = GameModel.PlayerCar;
		Vector3 stands = player.transform.position;
		Click("Textures/Ingame/reset_button");
		Game.RunUntil(() => !player.IsReseting && EngineStarted(player), 200);
		Assert.Equal(stands, player.transform.position);
		Vector3 off = stands + new Vector3(500f, 0f, 0f);                  // nothing below it
		player.transform.position = off;
		Click("Textures/Ingame/reset_button");
		Game.RunUntil(() => !player.IsReseting && EngineStarted(player), 200);
		Assert.Equal(off, player.transform.position);
		Car under = GameModel.LivingAICars[0];                             // another car below it: it steps 2 units on
		under.transform.position = stands;
		player.transform.position = stands + new Vector3(0f, 2f, 0f);
		Click("Textures/Ingame/reset_button");
		Game.RunUntil(() => !player.IsReseting && EngineStarted(player), 200);
		Assert.Equal(stands + new Vector3(0f, 2f, 2f), player.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The home key and the return: an offline race under way pauses (time stopped, the pause menu) and an
	// online one keeps running. On return GameManager asks the backend for ad rewards; none are owed. An online
	// pause resumed by the back key restarts the engine.
	[Fact]
	public void ComingBackToTheAppPausesAnOfflineRaceButNotAnOnlineOne()
	{
		StartRace(3);
		Game.RunUntil(() => GameModel.IsGameStarted, 400);
		int asked = Game.Server.Received("/rewardv14.php").Count, gold = GameManager.Gold;
		EngineHost.Focus(false);
		EngineHost.Focus(true);
		EngineHost.RunFrames(2);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Drawn("Resume"));
		float time = GameModel.MatchTime;
		EngineHost.RunFrames(20);
		Assert.Equal(time, GameModel.MatchTime);
		Game.RunUntil(() => Game.Server.Received("/rewardv14.php").Count > asked, 100);
		EngineHost.RunFrames(5);
		Assert.Equal(gold, GameManager.Gold);

		NetworkTests.MatchToTheRace();
		EngineHost.Focus(false);
		EngineHost.Focus(true);
		time = GameModel.MatchTime;
		EngineHost.RunFrames(20);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GameModel.MatchTime > time);

		ClickPause();                                                      // online the pause button stops the engine
		Assert.False(EngineStarted(GameModel.PlayerCar));
		EngineHost.Key(KeyCode.Escape);                                    // and the back key's resume starts it again
		EngineHost.RunFrames(2);
		Assert.True(EngineStarted(GameModel.PlayerCar));
	}

	[Fact]
	public void PauseOptionsRestartAndExit()
	{
		StartRace(2);
		Assert.Equal(5, Application.loadedLevel);
		Game.RunUntil(() => GameModel.IsGameStarted, 400);
		ClickPause();
		Assert.Equal(0f, Time.timeScale);
		float time = GameModel.MatchTime;
		EngineHost.RunFrames(20);
		Assert.Equal(time, GameModel.MatchTime);
		Click("Resume");
		Assert.Equal(1f, Time.timeScale);

		ClickPause();
		Click("Option");
		Click("Textures/MainMenu/box/Control-Tilt");
		GuiEntry bgm = EngineHost.GuiRecord.First(x => x.Kind == "Slider");
		EngineHost.Click(bgm.Rect.x + 1f, bgm.Rect.center.y);               // the volume slider's low end
		EngineHost.RunFrames(2);
		Click("SAVE");
		Assert.Equal(1, InputManager.ControlType);
		Assert.Equal(1, PlayerPrefs.GetInt("TypeController"));
		Assert.True(SoundManager.bgmVolume < 1f);
		Assert.Equal(SoundManager.bgmVolume, PlayerPrefs.GetFloat("bgmSoundVolume"));

		GameModel before = GameModel.StaticScript;
		Click("Restart");
		Click("Yes");
		Game.RunUntil(() => GameModel.StaticScript != before && GameModel.IsGameStarted, 500);
		Assert.Equal(5, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);

		ClickPause();
		Click("Exit");
		EngineHost.RunFrames(3);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void GrandPrixRunsFiveMapsThenThePodium()
	{
		StartRace(0);
		int[] maps = (int[])GrandPrixManager.MapList.Clone();
		for (int race = 0; race < 5; race++)
		{
			Assert.Equal(maps[race] + 3, Application.loadedLevel);           // map n is scene n + 3
			Game.RunUntil(() => GameModel.IsGameStarted, 400);
			// The AI cross the line in side order, the player last: side n places n.
			foreach (Car car in GameModel.LivingAICars.OrderBy(c => c.ownerSide).ToList()) DriveLaps(car, GameModel.LapNo);
			Game.RunUntil(() => Drawn("Next"), 400);
			EngineHost.Step();
			GuiEntry next = EngineHost.GuiRecord.Last(x => x.Text == "Next");
			EngineHost.Click(next.Rect.center.x, next.Rect.center.y);
			EngineHost.Step();
			Assert.Equal(new[] { 5, 1, 2, 3, 4 }, GrandPrixManager.LastRanks);   // each side's place, for the next grid
			EngineHost.Step();
			Click("Next");                                                  // this race's points added
			Click("Next");                                                  // on to the next map
			EngineHost.RunFrames(2);
		}
		Assert.Equal(new[] { 0, 45, 30, 15, 5 }, GrandPrixManager.GrandScores);
		Assert.Equal(new[] { 5, 1, 2, 3, 4 }, GrandPrixManager.GrandRanks);
		Assert.True(GameModel.IsGameAwarded);
		for (int side = 1; side <= 3; side++)                             // third, second and first on their steps
			Assert.Equal("Step" + side, GameModel.AllCars.First(c => c.ownerSide == side).transform.parent.name);
		Assert.False(GameModel.PlayerCar.gameObject.activeSelf);
		Game.RunUntil(() => Drawn("Next"), 400);
		Click("Next");
		EngineHost.RunFrames(2);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void DeathmatchKillsRespawnsHealsAndRanks()
	{
		StartRace(0, true, 3);   // the hard difficulty an earlier race left
		Assert.Equal(12, Application.loadedLevel);
		Game.RunUntil(() => GameModel.IsGameStarted, 450);
		Assert.Equal(GAME_MODE.DEATHMATCH, GameModel.CurrentGameMode);

		Car player = GameModel.PlayerCar;
		Car victim = GameModel.LivingAICars[0];
		player.OnTargetHit(victim, 10000f, BaseAmmunition.TypeAmmo.Normal);   // the shot's hit, as the ammunition reports it
		Assert.Equal(5, player.DeathmathScore);
		Assert.Equal(player, GameModel.RankCars[0]);
		Assert.DoesNotContain(victim, GameModel.LivingAICars);
		Assert.All(GameModel.LivingAICars, car => Assert.Equal(1f, car.ModifierMaxSpeed));   // trailing AI cars hold one bonus (difficulty / 3), however often the ranks are redone
		EngineHost.RunFrames(16 * 50);
		Assert.DoesNotContain(victim, GameModel.LivingAICars);
		EngineHost.RunFrames(2 * 50);
		Assert.Contains(victim, GameModel.LivingAICars);                   // back 15 s after its wreck burnt out
		Assert.Equal(victim.MaxHealth, victim.CurrentHealth);

		// A car low on health heads for the heal point while it has a heal, then back to its way points.
		Car hurt = GameModel.LivingAICars[1];
		hurt.InflictDamage(hurt.MaxHealth * 0.8f);
		Vector3 toHeal = TrackManager.HealPos.transform.position - hurt.transform.position;
		Vector3 toWay = GameObject.Find("WayPoint0").transform.position - hurt.transform.position;
		hurt.transform.forward = toHeal.normalized + toWay.normalized;     // the heal on its left, its way point on its right
		Game.RunUntil(() => hurt.carController.IsHoldingTurnLeft, 20);
		Enter(player, "HealPoint");                                        // the player takes the heal
		Assert.False(TrackManager.HealPos.HasHeal());
		Game.RunUntil(() => hurt.carController.IsHoldingTurnRight, 20);

		// The match ends after 6.5 minutes: a coarser clock (half a second a frame) gets there in fewer frames.
		float step = EngineHost.FrameTime;
		try
		{
			EngineHost.FrameTime = 0.5f;
			Game.RunUntil(() => GameModel.IsEndMatch(), 800);
		}
		finally { EngineHost.FrameTime = step; }
		Assert.Equal(player, GameModel.ResultCar[0]);
		Game.RunUntil(() => Drawn("Next"), 1500);
		Assert.True(Drawn("SCORE"));
		int gold = GameManager.Gold;
		Click("Next");
		Assert.Equal(gold + Common.GoldWinBonus[0], GameManager.Gold);
		EngineHost.RunFrames(2);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void CoinsAndPumpkinsAddToTheTake()
	{
		StartRace(5);
		Assert.Equal(6, Application.loadedLevel);
		Game.RunUntil(() => GameModel.IsGameStarted, 400);
		Car player = GameModel.PlayerCar;
		Enter(player, "MoneyEnter0");                                      // the group shows ahead
		MoneyGroup group = (MoneyGroup)UnityEngine.Object.FindObjectsOfType(typeof(MoneyGroup))[0];
		Assert.True(group.goldItems.All(item => item.gameObject.activeSelf));
		int pumpkins = group.goldItems.Count(item => item.isPumkin), screws = GameManager.Screws;
		foreach (MoneyItem item in group.goldItems) Enter(player, item.name);
		Assert.Equal(2 * (5 - pumpkins), player.carGoldCollec);
		Assert.Equal(screws + pumpkins, GameManager.Screws);
		Assert.True(group.goldItems.All(item => !item.gameObject.activeSelf));
		player.gameObject.SendMessage("OnTriggerExit", GameObject.Find("MoneyExit0").GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
		EngineHost.RunFrames(2);
		Assert.False(group.gameObject.activeSelf);                          // handed back when the car leaves
	}

	[Fact]
	public void ALapCountsOnlyInOrderAndPastEveryImportantCheckpoint()
	{
		StartRace(3);
		Game.RunUntil(() => GameModel.IsGameStarted, 400);
		Car player = GameModel.PlayerCar;
		Enter(player, "Checkpoint0");
		Enter(player, "Checkpoint3");                                      // cutting across to the line
		Assert.Equal(1, player.Lap);
		Enter(player, "Checkpoint2");                                      // the important checkpoint 1 skipped
		Enter(player, "Checkpoint3");
		Assert.Equal(1, player.Lap);
		for (int i = 0; i < 4; i++) Enter(player, "Checkpoint" + i);
		Assert.Equal(2, player.Lap);
	}
}
