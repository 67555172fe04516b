// Shared by the tests: the player's scenes on a fresh engine, with PlayerPrefs in a file of the test's own.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	static Game() { Scenes.Register(); }

	// The backend stand-in of the current test, reached as the proxy.
	public static Backend Server;

	// A fresh engine with PlayerPrefs in a new file and a fresh backend; nothing loaded yet.
	public static string Fresh()
	{
		EngineHost.Reset();
		PhotonNetwork.Disconnect();   // the Photon stand-in's connection is the process's: a fresh device starts offline
		if (Server != null) Server.Stop();
		Server = Backend.Start();
		EngineHost.HttpProxy = Server.ProxyUrl;
		string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
		EngineHost.PlayerPrefsPath = prefs;
		Parse.ParseStore.Reset();   // the Parse server's data file and clock
		return prefs;
	}

	// The player restarted on the same PlayerPrefs file: every object gone, the file read again.
	public static void Restart(string prefs)
	{
		EngineHost.Step();   // the last frame writes the file
		EngineHost.Reset();
		EngineHost.PlayerPrefsPath = prefs;
	}

	// Runs frames until done, at most maxFrames; fails if it never is.
	public static void RunUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++) EngineHost.Step();
		Assert.True(done());
	}

	// Whether a text containing this was drawn in the last frame.
	public static bool Shows(string text) { return EngineHost.GuiRecord.Any(e => e.Text != null && e.Text.Contains(text)); }

	// Loads scene 0 as the player does (Awake of every boot object, no frame yet).
	public static void Boot() { Application.LoadLevel(0); }
}
