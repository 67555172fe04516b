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
	int version;   // `version N`: the build's GameManager.currentVersion (an inspector value), kept across restarts

	public Runner(TextWriter output) { this.output = output; }

	// The backend stand-in the start runs, on which `server` acts as the game's operator.
	public Backend Server;

	public void Start()
	{
		Application.LoadLevel(0);
		if (version > 0) GameObject.Find("GameManager").GetComponent<GameManager>().currentVersion = version;
		Report();
		Frames(1);
	}

	public void Frames(int n)
	{
		for (int i = 0; i < n && !EngineHost.QuitRequested; i++)
		{
			EngineHost.Step();
			Report();
		}
	}

	// Prints the scene when it changes, by the game's name for it (the title and event scenes have none there).
	void Report()
	{
		if (Application.loadedLevel == scene) return;
		scene = Application.loadedLevel;
		string name = Common.GetSceneName(scene);
		if (name == "WrongMapName") name = scene == 11 ? "Title" : scene == 14 ? "Event" : "";
		output.WriteLine("scene " + scene + " " + name);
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
		case "slide":
			GameObject slider = GameObject.Find(w[1]);
			if (slider == null) { output.WriteLine("no object " + w[1]); break; }
			slider.GetComponent<UISlider>().sliderValue = F(w[2]);
			break;
		case "enter": Enter(w[1], w.Length > 2 ? w[2] : ""); break;
		case "drive": Drive(int.Parse(w[1])); break;
		case "offline": EngineHost.HttpProxy = null; break;
		case "version": version = int.Parse(w[1]); break;
		case "focus": EngineHost.Focus(w[1] == "in"); Frames(1); break;   // `focus out`: the home key; `focus in`: back
		case "tilt": EngineHost.Tilt(new Vector3(F(w[1]), F(w[2]), F(w[3]))); break;
		case "restart": Restart(); break;
		case "server": Operate(w); break;
		case "screen": Screen(); break;
		case "quit": return false;
		default: output.WriteLine("unknown command: " + line); break;
		}
		return !EngineHost.QuitRequested;
	}

	// A car drives into an object (a checkpoint, a pickup): no physics runs here, so the car is put there and
	// gets the trigger callback the physics engine would call with the object's collider.
	void Enter(string carName, string objectName)
	{
		GameObject car = GameObject.Find(carName), thing = GameObject.Find(objectName);
		if (car == null || thing == null) { output.WriteLine("no object " + (car == null ? carName : objectName)); return; }
		car.transform.position = thing.transform.position;
		car.SendMessage("OnTriggerEnter", thing.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
		Frames(1);
	}

	// `drive SIDE`: the car of that side of the race drives on to the line, into each checkpoint in turn (an AI
	// fill-in's object name comes from the tank it was given; its side does not change).
	void Drive(int side)
	{
		Car car = GameModel.AllCars.Find(c => c.ownerSide == side);
		Transform points = GameObject.Find("CheckPoints").transform;
		for (int i = 0; car != null && !car.IsFinished && i < points.childCount * 10; i++)
		{
			Transform point = points.GetChild(i % points.childCount);
			car.transform.position = point.position;
			car.gameObject.SendMessage("OnTriggerEnter", point.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
			Frames(1);
		}
	}

	// What the game's operator does on the server: `server week` closes the league week, `server push` sends
	// the multiplayer challenge push, `server version N LINK TEXT` publishes a new version.
	void Operate(string[] w)
	{
		if (w[1] == "week") Server.EndWeek();
		else if (w[1] == "push") Server.PushChallenge();
		else if (w[1] == "version") Server.PublishVersion(int.Parse(w[2]), w[3], string.Join(" ", w, 4, w.Length - 4));
		else output.WriteLine("unknown server command: " + w[1]);
	}

	// The player quit and launched again on the same PlayerPrefs file: every object gone, the file read again.
	void Restart()
	{
		Application.Quit();   // OnApplicationQuit, and the file written
		string prefs = EngineHost.PlayerPrefsPath;
		EngineHost.Reset();
		EngineHost.PlayerPrefsPath = prefs;
		output.WriteLine("-- restart");
		scene = -1;
		Start();
	}

	// What was drawn last frame that a player can read: texts (an outlined text once), and the NGUI labels
	// and sliders shown.
	void Screen()
	{
		output.WriteLine("-- screen (scene " + Application.loadedLevel + ")");
		string last = null;
		foreach (GuiEntry e in EngineHost.GuiRecord)
			if (!string.IsNullOrEmpty(e.Text) && e.Text != last) { output.WriteLine("  " + e); last = e.Text; }
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			if (o is UILabel label && label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
				output.WriteLine("  label " + label.name + ": " + label.text);
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UISlider)))
			if (o is UISlider slider && slider.gameObject.activeInHierarchy)
				output.WriteLine("  slider " + slider.name + ": " + slider.sliderValue.ToString(CultureInfo.InvariantCulture));
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
