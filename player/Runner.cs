// Runs the frame loop for the start and the tests: loads scene 0, steps frames, applies script commands
// and prints the scenes it passes through and, on `screen`, what was drawn.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Runner
{
	readonly TextWriter output;
	int scene = -1;

	public Runner(TextWriter output) { this.output = output; }

	public void Start()
	{
		Application.LoadLevel(0);
		Frames(1);
	}

	public void Frames(int n)
	{
		for (int i = 0; i < n && !EngineHost.QuitRequested; i++)
		{
			EngineHost.Step();
			if (Application.loadedLevel != scene)
			{
				scene = Application.loadedLevel;
				output.WriteLine("scene " + scene + " " + Common.GetSceneName(scene));
			}
		}
	}

	// One script command; false when the script should stop.
	public bool Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		switch (w[0])
		{
		case "frames": Frames(int.Parse(w[1])); break;
		case "click": EngineHost.Click(F(w[1]), F(w[2])); Frames(2); break;
		case "key": EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Frames(2); break;
		case "send":
			GameObject target = GameObject.Find(w[1]);
			if (target == null) { output.WriteLine("no object " + w[1]); break; }
			if (w.Length > 3)
			{
				GameObject argObject = GameObject.Find(w[3]);
				target.SendMessage(w[2], argObject != null ? (object)argObject : w[3], SendMessageOptions.RequireReceiver);
			}
			else target.SendMessage(w[2], SendMessageOptions.RequireReceiver);
			Frames(1);
			break;
		case "type":
			GameObject input = GameObject.Find(w[1]);
			if (input == null) { output.WriteLine("no object " + w[1]); break; }
			input.GetComponent<UIInput>().text = line.Trim().Substring(line.Trim().IndexOf(w[1]) + w[1].Length).Trim();
			break;
		case "screen": Screen(); break;
		case "quit": return false;
		default: output.WriteLine("unknown command: " + line); break;
		}
		return !EngineHost.QuitRequested;
	}

	// What was drawn last frame that a player can read: texts, and the NGUI labels shown.
	void Screen()
	{
		output.WriteLine("-- screen (scene " + Application.loadedLevel + ")");
		foreach (GuiEntry e in EngineHost.GuiRecord)
			if (!string.IsNullOrEmpty(e.Text)) output.WriteLine("  " + e);
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			if (o is UILabel label && label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
				output.WriteLine("  label " + label.name + ": " + label.text);
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
