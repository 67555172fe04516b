using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	// A returning player's profile in the showroom, the scene whose OnGUI holds the achievements button.
	static string Showroom(int version = 110)
	{
		string prefs = Game.Fresh();
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		GameObject.Find("GameManager").GetComponent<GameManager>().currentVersion = version;   // the inspector's version
		EngineHost.RunFrames(5);
		GameManager.ProfileID = "ann";
		PlayerData.LoadProfile("ann");
		GameManager.LoadScene(2);
		EngineHost.RunFrames(60);
		return prefs;
	}


	// The car's own checks, as its Update and its finish call them (an idle car: no race runs here).
	static Car IdleCar()
	{
		GameObject go = new GameObject("car");
		go.SetActive(false);
		return go.AddComponent<Car>();
	}

	[Fact]
	public void BestTimeEarnsFixedRecordPerMapOnceWithBannerAndReward()
	{
		Showroom();
		PlayerData.UpdateMinTime(2, 130);   // a race's finish on map 2: under 150 s, 50 s under the first cap
		EngineHost.RunFrames(2);
		Assert.True(Game.Shows("Achievement Unlocked: Record Breaker I. Reward: 10 screw: HN Tower"));
		EngineHost.RunFrames(420);
		Assert.Equal(10, GameManager.Screws);
		Assert.Equal(500, GameManager.Gold);   // SELF_IMPROVEMENT 50 s, ten gold a second
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.FIXED_RECORD, 150, 2));
		Assert.False(AchievementHandler.HasAchievementDone(AchievementIDEnum.FIXED_RECORD, 120, 2));
		Assert.False(AchievementHandler.HasAchievementDone(AchievementIDEnum.FIXED_RECORD, 150, 3));

		PlayerData.UpdateMinTime(2, 130);   // the same time again earns nothing
		EngineHost.RunFrames(5);
		Assert.False(Game.Shows("Achievement Unlocked"));
		Assert.Equal(10, GameManager.Screws);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RepeatableEarnsAgainOthersOnce()
	{
		Showroom();
		for (int i = 0; i < 2; i++)
		{
			AchievementHandler.AddAchivement(AchievementIDEnum.NITROCEPTION);
			AchievementHandler.AddAchivement(AchievementIDEnum.DESTROY_BY_MACHINEGUN);
			AchievementHandler.AddAchivement(AchievementIDEnum.WIN_WITH_ALL_TANKS);
			AchievementHandler.AddAchivement(AchievementIDEnum.BUY_EACH_UPGRADE, 4, 0);
		}
		EngineHost.RunFrames(1100);
		Assert.Equal(50, GameManager.Gold);                  // each pays what its banner says
		Assert.Equal(2 * 10 + 1000 + 400, GameManager.Screws);
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.NITROCEPTION, 0, 0));
		Assert.False(AchievementHandler.HasAchievementDone(AchievementIDEnum.DESTROY_BY_MACHINEGUN, 0, 0));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CountersPassThresholdsAndComeBackAfterReload()
	{
		string prefs = Showroom();
		Car car = IdleCar();
		GameManager.DistanceCoverIndex = 12000f;
		car.CheckAchievementTotalMeter(GameManager.DistanceCoverIndex);
		GameManager.DistanceCoverIndex = 60000f;
		car.CheckAchievementTotalMeter(GameManager.DistanceCoverIndex);
		GameManager.CurrentMapID = 1;
		GameManager.NumberOfMapDodgeSuccess[1] = 4;
		car.CheckAchievementDodge(0, GameManager.NumberOfMapDodgeSuccess[1]);
		Assert.Contains("TRAVELLER", AchievementHandler.nameAchievementList);   // tier 1 of TOTAL_METER
		Game.Restart(prefs);

		Game.Boot();
		GameManager.ProfileID = "ann";
		PlayerData.LoadProfile("ann");
		Assert.Equal(60000f, GameManager.DistanceCoverIndex);
		Assert.Contains("TRAVELLER", AchievementHandler.nameAchievementList);
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.TOTAL_METER, 5000, 0));
		Assert.False(AchievementHandler.HasAchievementDone(AchievementIDEnum.TOTAL_METER, 50000, 0));
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.DODGE_COUNT, 4, 1));
		Assert.False(AchievementHandler.HasAchievementDone(AchievementIDEnum.DODGE_COUNT, 4, 2));
	}

	// A row of the list: its title, description, medal, reward kind and reward value.
	static string[] Row(string title)
	{
		var record = EngineHost.GuiRecord.ToList();
		int i = record.FindIndex(e => e.Text == title);
		Assert.True(i >= 0, title + " is not listed");
		return record.Skip(i).Take(5).Select(e => e.Text ?? e.Texture).ToArray();
	}

	[Fact]
	public void ShowroomButtonListsEveryAchievementWithStateAndReward()
	{
		Showroom();
		GameManager.DistanceCoverIndex = 60000f;
		IdleCar().CheckAchievementTotalMeter(GameManager.DistanceCoverIndex);
		EngineHost.Click(568, 50);   // the button at the top of the showroom
		EngineHost.RunFrames(60);    // the panel slides down in a second
		Assert.True(AchievementHandler.IsShowingAchievement);
		foreach (string line in GameManager.DescriptionAchievementText.text.Split('\n'))
			Assert.True(Game.Shows(line.Split(';')[3]), line);
		Assert.All(AchievementHandler.nameAchievementList, title => Assert.Equal(title, Row(title)[0]));
		Assert.Equal("Travel a long distance", Row("TRAVELLER")[1]);
		Assert.Equal("500", Row("TRAVELLER")[4]);   // earned: tier 1 and its reward
		Assert.Equal("0", Row("CONQUEROR")[4]);     // not earned yet
		Assert.Equal("0", Row("RECORD BREAKER | HN TOWER")[4]);

		EngineHost.Key(KeyCode.Escape);   // the phone's back key closes it
		EngineHost.RunFrames(60);
		Assert.False(AchievementHandler.IsShowingAchievement);
		Assert.False(Game.Shows("CONQUEROR"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PerMapTitleFollowsThatMapsRecord()
	{
		Showroom();
		PlayerData.UpdateMinTime(2, 110);   // 150 and 120 s beaten on map 2
		Assert.Contains("RECORD KEEPER | HN TOWER", AchievementHandler.nameAchievementList);
		Assert.Contains("RECORD BREAKER | DESERT", AchievementHandler.nameAchievementList);
		Assert.Contains("RECORD BREAKER | FOREST", AchievementHandler.nameAchievementList);
	}

	[Fact]
	public void VersionUpTo102ShowsNoAchievementsButton()
	{
		Showroom(102);
		Assert.DoesNotContain(EngineHost.GuiRecord, e => e.Kind == "Button" && e.Rect.x > 490 && e.Rect.x < 500);
	}
}
