// Shared by the tests: the player's scenes on a fresh engine, with PlayerPrefs in a file of the test's own.
using System;
using System.IO;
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

	// Loads scene 0 as the player does (Awake of every boot object, no frame yet).
	public static void Boot() { Application.LoadLevel(0); }
}
