// The start: from scene 0 to the title and the main menu, its buttons, profiles and settings,
// driven through the player's scenes, the frame loop and scripted input, with the backend stand-in
// (Game.Fresh starts one per test).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	static string NewDevice()
	{
		return Game.Fresh();
	}

	// Launches as a returning player (the tutorial played before) and taps the title once it says
	// "touch to start".
	static void LaunchToMenu()
	{
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		Until(() => TouchScreen.staticScript != null && TouchScreen.staticScript.touchToStart.activeSelf, 600);
		Tap(568, 320);
		Until(() => Application.loadedLevel == 1 && GameObject.Find("MainMenu") != null, 50);
		EngineHost.RunFrames(2);
	}

	static void Until(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++) EngineHost.Step();
		Assert.True(done());
	}

	static void Tap(float x, float y) { EngineHost.Click(x, y); EngineHost.RunFrames(3); }

	// What an NGUI button of the menu sends.
	static void Send(string message)
	{
		GameObject.Find("MainMenu").SendMessage(message, SendMessageOptions.RequireReceiver);
		EngineHost.RunFrames(2);
	}

	static bool Shown(string text) { return EngineHost.GuiRecord.Any(e => e.Text == text); }

	static bool PanelOpen(string name) { return GameObject.Find("UI Root").transform.FindChild(name).gameObject.activeSelf; }

	static void Type(string text) { GameObject.Find("UserName").GetComponent<UIInput>().text = text; }

	[Fact]
	public void FirstLaunchGoesToTheTutorial()
	{
		NewDevice();
		Game.Boot();
		EngineHost.Step();
		Assert.Equal(10, Application.loadedLevel);
	}

	[Fact]
	public void ReturningPlayerSeesTheTitleLoadAndTapsIntoTheMenu()
	{
		NewDevice();
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		EngineHost.RunFrames(2);
		Assert.Equal(11, Application.loadedLevel);
		GameObject prompt = TouchScreen.staticScript.touchToStart;
		Assert.False(prompt.activeSelf);
		Tap(568, 320);   // still loading: the tap does nothing
		Assert.Equal(11, Application.loadedLevel);

		Until(() => prompt.activeSelf, 600);
		Tap(568, 320);
		Until(() => Application.loadedLevel == 1, 50);
		EngineHost.RunFrames(2);
		Assert.Equal(MainMenuState.main, MainMenuManager.ShowState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EachMainMenuButtonOpensItsPanelAndBackQuits()
	{
		NewDevice();
		LaunchToMenu();

		Until(() => DailyMissionsManager.HasRunningMission(), 300);   // picked 5 s after the boot
		Tap(215, 305);   // daily missions
		Assert.Equal(MainMenuState.dailymission, MainMenuManager.ShowState);
		Assert.Equal(3, EngineHost.GuiRecord.Count(e => e.Text != null && e.Text.StartsWith("0/")));
		Tap(568, 590);   // BACK
		Assert.Equal(MainMenuState.main, MainMenuManager.ShowState);

		Tap(228, 479);   // about
		Assert.True(PanelOpen("HelpCamera"));
		Send("CancelHelp");
		Assert.False(PanelOpen("HelpCamera"));

		Tap(208, 398);   // ranking: the league table, empty until someone has raced
		EngineHost.RunFrames(1);
		Assert.True(Shown("SCORE") && Shown("BACK"));
		Tap(930, 598);   // BACK
		Assert.Equal(MainMenuState.main, MainMenuManager.ShowState);

		Tap(883, 203);   // play online: the connection probe answered, so the profile list
		Assert.True(PanelOpen("ContinueCamera") && GameManager.IsMultiplay && !GameManager.IsDeathMap);
		Send("CancelContinue");
		Tap(896, 293);   // deathmatch
		Assert.True(PanelOpen("ContinueCamera") && GameManager.IsDeathMap);
		Send("CancelContinue");
		Tap(902, 375);   // practice
		Assert.True(PanelOpen("ContinueCamera") && PanelOpen("ListLoadCamera") && !GameManager.IsMultiplay);
		Send("CancelContinue");
		Tap(228, 479);   // about again: the back key closes it
		EngineHost.Key(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Assert.False(PanelOpen("HelpCamera") || EngineHost.QuitRequested);
		Tap(877, 454);   // settings
		Assert.True(PanelOpen("SettingCamera"));
		Send("CancelSetting");
		Tap(568, 595);   // Facebook: the login answers "not signed in"
		Tap(233, 208);   // event: no profile yet, so no event button
		Assert.False(FB.IsLoggedIn);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(MainMenuState.main, MainMenuManager.ShowState);
		Assert.False(EngineHost.QuitRequested);

		EngineHost.Key(KeyCode.Escape);
		EngineHost.RunFrames(2);
		Assert.True(EngineHost.QuitRequested);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ProfileIsMadeLoadedAfterARestartAndDeleted()
	{
		string prefs = NewDevice();
		LaunchToMenu();
		Tap(902, 375);
		Send("NewContinue");
		Assert.True(PanelOpen("StartGameCamera"));
		Send("SubmitStartGame");   // empty: refused with the bad sound only
		Type("Ann Lee");
		Send("SubmitStartGame");
		Assert.True(Shown("Name can only contains numbers and letters"));
		Assert.Empty(PlayerData.GetListProfile());
		Tap(568, 371);

		Type("Ann");
		Send("SubmitStartGame");
		EngineHost.RunFrames(2);
		Assert.Equal(2, Application.loadedLevel);
		GameManager.Gold = 700;   // what the garage would earn and save
		PlayerData.SaveProfile("Ann");

		Game.Restart(prefs);
		LaunchToMenu();
		Assert.Equal("Ann", GameManager.ProfileID);
		Tap(902, 375);
		Assert.NotNull(GameObject.Find("Grid/Ann"));
		GameManager.Gold = 0;
		Send("LoadContinue");
		EngineHost.RunFrames(2);
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal(700, GameManager.Gold);

		Game.Restart(prefs);
		LaunchToMenu();
		Tap(902, 375);
		Send("DeleteContinue");
		Assert.Null(GameObject.Find("Grid/Ann"));
		Assert.False(PlayerData.IsProfileExisted("Ann"));
		Assert.Empty(PlayerData.GetListProfile());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SettingsAreSavedAndReadBackAfterARestart()
	{
		string prefs = NewDevice();
		LaunchToMenu();
		Tap(877, 454);
		GameObject.Find("BGMSlider").GetComponent<UISlider>().sliderValue = 0.1f;
		Send("CancelSetting");   // nothing saved
		Assert.False(PlayerPrefs.HasKey("bgmSoundVolume"));

		Tap(877, 454);
		GameObject.Find("BGMSlider").GetComponent<UISlider>().sliderValue = 0.3f;
		GameObject.Find("SFXSlider").GetComponent<UISlider>().sliderValue = 0.6f;
		Send("SelectedController1");
		Send("SaveSetting");
		Assert.Equal(MainMenuState.main, MainMenuManager.ShowState);

		Game.Restart(prefs);
		LaunchToMenu();
		Assert.Equal(3f, SoundManager.bgmVolume, 3);   // the title applied the saved volumes
		Tap(877, 454);
		Assert.Equal(0.3f, GameObject.Find("BGMSlider").GetComponent<UISlider>().sliderValue, 3);
		Assert.Equal(0.6f, GameObject.Find("SFXSlider").GetComponent<UISlider>().sliderValue, 3);
		Assert.Equal(0, GameManager.TypeController);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ANameInUseIsRefused()
	{
		NewDevice();
		LaunchToMenu();
		GameManager.StaticSript.CreateNewProfile("Bob");
		Tap(902, 375);
		Send("NewContinue");
		Type("Bob");
		Send("SubmitStartGame");
		EngineHost.RunFrames(2);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(MainMenuState.startgame, MainMenuManager.ShowState);
		Assert.Single(PlayerData.GetListProfile());
	}
}
