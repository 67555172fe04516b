// The tutorial: a first launch plays the in-game tutorial (scene 10) on a fresh PlayerPrefs
// file; each phase opens on its own input; the replays; END TUTORIAL's flags and where it leads.
// Coordinates are of the 1136x640 screen: the race HUD's buttons as GamePresentation lays them out.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using P = InGameTutorialManager.InGameTutorialEnum;

public class TutorialTests
{
	const float FireX = 1025, FireY = 529, DropX = 872, DropY = 580, HomingX = 880, HomingY = 478;
	const float GlobalX = 965, GlobalY = 393, NitroX = 1072, NitroY = 384, DodgeLeftX = 482, DodgeLeftY = 206;

	static P Phase { get { return InGameTutorialManager.InGameTutorialCurPhase; } }

	static void Until(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++) EngineHost.Step();
		Assert.True(done());
	}

	static void Tap(float x, float y) { EngineHost.Click(x, y); EngineHost.RunFrames(2); }

	static bool Shown(string text) { return EngineHost.GuiRecord.Any(e => e.Text == text); }

	// The phase's message is up and the game waits on it.
	static void Shows(P phase)
	{
		Until(() => InGameTutorialManager.IsTutorial() && Phase == phase && InGameTutorialManager.HasMessage, 700);
		EngineHost.Step();
	}

	// Input given on a phase that waits for another one leaves it up.
	static void Stays(P phase)
	{
		EngineHost.RunFrames(20);
		Assert.Equal(phase, Phase);
		Assert.True(InGameTutorialManager.HasMessage);
	}

	// A fresh device boots into the tutorial; its countdown ends on the welcome.
	static string FirstLaunch()
	{
		string prefs = Game.Fresh();
		Game.Boot();
		Shows(P.StartPhase);
		Assert.Equal(10, Application.loadedLevel);
		return prefs;
	}

	// The main run, each phase on its input; with checks, wrong inputs on the way.
	static void PlayMainRun(bool check)
	{
		Tap(568, 320);
		Shows(P.NoButtonControlIntro);
		Tap(568, 320);
		Shows(P.NoButtonControlLeft);
		Tap(150, 300);   // the left half
		Shows(P.NoButtonControlRight);
		Tap(1000, 300);   // the right half
		Shows(P.IntroBrake);
		Tap(568, 320);
		Shows(P.NormalFire);
		if (check) { Tap(568, 320); Stays(P.NormalFire); }
		Tap(FireX, FireY);
		foreach (P tapped in new[] { P.NormalFire_1, P.NormalFire_2, P.IntroItem })
		{
			Shows(tapped);
			Tap(568, 320);
		}
		Shows(P.LaunchDrop);
		Tap(DropX, DropY);
		Shows(P.DropFire);
		Assert.Equal(SkillForm.Drop, GameModel.PlayerCar.GetCurrentSkillForm());
		Tap(FireX, FireY);
		Shows(P.LaunchHoming);
		if (check) { Tap(DropX, DropY); Stays(P.LaunchHoming); }
		Tap(HomingX, HomingY);
		Shows(P.HomingFire);
		Tap(FireX, FireY);
		Shows(P.LaunchGlobal);
		Tap(GlobalX, GlobalY);
		Shows(P.GlobalFire);
		Tap(FireX, FireY);
		Shows(P.LaunchNitro);
		Tap(568, 320);
		Shows(P.NitroFire);
		Tap(NitroX, NitroY);
		// After the boost the enemy, put 15 checkpoints behind, fires its homing shot: the dodge phases.
		Shows(P.LaunchDodge);
		Tap(568, 320);
		Shows(P.DodgeAmmo);
		Assert.True(GamePresentation.HaveDrawDodgeButton);
		Tap(DodgeLeftX, DodgeLeftY);
		Shows(P.IntroReset);
		Tap(568, 320);
		Shows(P.EndPhase);
		Tap(568, 320);
		Assert.True(InGameTutorialManager.CompleteTutorial);
	}

	[Fact]
	public void FirstLaunchPlaysEachPhaseOnItsOwnInput()
	{
		FirstLaunch();
		PlayMainRun(true);
		Assert.True(Shown("Tilt Control") && Shown("DPad Control") && Shown("END TUTORIAL"));
	}

	[Fact]
	public void TiltAndDPadControlReplayTheirShortSequences()
	{
		FirstLaunch();
		PlayMainRun(false);
		EngineHost.Step();
		Tap(459, 192);   // Tilt Control
		Shows(P.TitlControlIntro);
		Assert.Equal(1, InputManager.ControlType);
		Tap(568, 320);
		Shows(P.TitlControlLeft);
		EngineHost.Tilt(new Vector3(0.6f, 0f, 0f));   // the wrong side
		Stays(P.TitlControlLeft);
		EngineHost.Tilt(new Vector3(-0.6f, 0f, 0f));
		Shows(P.TitlControlRight);
		EngineHost.Tilt(new Vector3(0.6f, 0f, 0f));
		Shows(P.IntroBrake);
		EngineHost.Tilt(Vector3.zero);
		Tap(568, 320);
		Shows(P.EndPhase);
		Tap(568, 320);

		Tap(676, 192);   // DPad Control
		Shows(P.StartPhase);
		Assert.Equal(0, InputManager.ControlType);
		Tap(568, 320);
		Shows(P.TurnRight);
		EngineHost.Key(KeyCode.LeftArrow);   // the wrong way
		Stays(P.TurnRight);
		EngineHost.Key(KeyCode.RightArrow);
		Shows(P.TurnLeft);
		Tap(GamePresentation.DPadLeftRect.center.x, GamePresentation.DPadLeftRect.center.y);
		Shows(P.IntroBrake);
		Tap(568, 320);
		Shows(P.EndPhase);
		Tap(568, 320);
		Assert.True(InGameTutorialManager.CompleteTutorial);
	}

	[Fact]
	public void EndTutorialTheFirstTimeSavesTheFlagsAndLoadsTheTitle_TheNextLaunchToo()
	{
		string prefs = FirstLaunch();
		Tap(568, 320);   // the welcome: the race starts; no message is up, so END TUTORIAL shows
		Assert.True(Shown("END TUTORIAL"));
		Tap(568, 128);
		Until(() => Application.loadedLevel == 11, 20);
		Assert.Equal(1, PlayerPrefs.GetInt("hasPlayedNewTutorial"));
		Assert.Equal(0, PlayerPrefs.GetInt("ShowTutorial"));
		Assert.False(InGameTutorialManager.IsTutorial());
		Assert.Equal(1f, Time.timeScale);

		Game.Restart(prefs);
		Game.Boot();
		EngineHost.RunFrames(2);
		Assert.Equal(11, Application.loadedLevel);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EndTutorialLaterLoadsTheMainMenu()
	{
		// A returning player with a profile takes the tutorial from the map choice (scene 3), whose
		// tutorial toggle a build of a version above 102 shows.
		Game.Fresh();
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		GameObject.Find("GameManager").GetComponent<GameManager>().currentVersion = 110;   // the inspector's version
		Until(() => TouchScreen.staticScript != null && TouchScreen.staticScript.touchToStart.activeSelf, 600);
		Tap(568, 320);
		Until(() => GameObject.Find("MainMenu") != null, 50);
		EngineHost.RunFrames(2);
		Tap(902, 375);   // Practice
		GameObject.Find("MainMenu").SendMessage("NewContinue", SendMessageOptions.RequireReceiver);
		GameObject.Find("UserName").GetComponent<UIInput>().text = "Ann";
		GameObject.Find("MainMenu").SendMessage("SubmitStartGame", SendMessageOptions.RequireReceiver);
		Until(() => GameObject.Find("BackButton") != null && Application.loadedLevel == 2, 50);
		GameObject.Find("BackButton").SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		Until(() => GameObject.Find("ChooseMapManager") != null, 50);
		EngineHost.Step();
		GameObject.Find("TutorialButton").SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		GameObject.Find("PlayButton").SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		Shows(P.StartPhase);
		Tap(568, 320);
		Tap(568, 128);   // END TUTORIAL
		Until(() => Application.loadedLevel == 1, 20);
		Assert.Equal(1, PlayerPrefs.GetInt("hasPlayedNewTutorial"));
	}
}
