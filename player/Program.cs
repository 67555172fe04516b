// The start: does the engine player's part. It starts the backend stand-in, builds scene 0, runs the frame
// loop and reads a script, one command a line (see the README).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: Player SCRIPT   (PlayerPrefs file: $PLAYER_PREFS, default player.prefs)");
			return 2;
		}
		Backend backend = Backend.Start();
		EngineHost.HttpProxy = backend.ProxyUrl;
		EngineHost.PlayerPrefsPath = Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "player.prefs";
		Scenes.Register();
		Runner runner = new Runner(Console.Out);
		runner.Server = backend;
		runner.Start();
		foreach (string line in File.ReadAllLines(args[0]))
			if (!runner.Run(line)) break;
		backend.Stop();
		return 0;
	}
}
