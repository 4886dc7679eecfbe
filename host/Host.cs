// The start of each edition: does the Unity player's part and no more. It registers the scenes,
// starts at the splash, runs the frame loop and reads commands on standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Host
{
#if THINKSCROLLER
	const string Edition = "thinkscroller";
#else
	const string Edition = "part";
#endif

	/// <summary>
	/// A fresh world on this edition's screen, with the scenes registered; a gamepad is connected
	/// for the Thinkscroller edition.
	/// </summary>
	public static void Setup () {
		Engine.Reset();
		Scenes.Register();
#if THINKSCROLLER
		Engine.SetScreen(1280, 720);
		Engine.ConnectJoysticks(1);
#else
		Engine.SetScreen(640, 960);
#endif
	}

	static int Main (string[] args) {
		Setup();
		string prefs = args.Length == 2 && args[0] == "--prefs" ? args[1] : Edition + ".prefs";
		PlayerPrefs.Load(prefs);
		Engine.Reported += line => Say(line);
		Application.LoadLevel(0);
		string command;
		while ((command = Console.ReadLine()) != null) {
			Run(command.Trim());
			if (Engine.quitCalled)
				break;
		}
		// The player saves the prefs when it closes.
		PlayerPrefs.Save();
		return 0;
	}

	static void Say (string line) {
		Console.WriteLine("[" + Time.realtimeSinceStartup.ToString("0.00", CultureInfo.InvariantCulture) + "] " + line);
	}

	public static void Run (string command) {
		if (command.Length == 0 || command.StartsWith("#"))
			return;
		string[] w = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string rest = command.Substring(w[0].Length).Trim();
		try {
			switch (w[0]) {
			case "wait": Engine.Wait(Number(w[1])); break;
			case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Step(); break;
			case "button": Engine.PressButton(w[1]); Engine.Step(); break;
			case "axis": Engine.SetAxis(w[1], Number(w[2])); Engine.Step(); break;
			case "click": Engine.Click(Number(w[1]), Number(w[2])); Engine.Step(); break;
			case "joysticks": Engine.ConnectJoysticks(int.Parse(w[1])); break;
			case "touch": Engine.Touch(Object(w[1]), Object(w[2])); break;
			case "part": Engine.Part(Object(w[1]), Object(w[2])); break;
			case "load": Application.LoadLevel(rest); break;
			case "text": Say("text " + rest + " = \"" + Object(rest).GetComponent<TextMesh>().text + "\""); break;
			case "pose": Say("pose " + rest + " " + Pose(Object(rest).transform)); break;
			case "prefs":
				foreach (KeyValuePair<string, object> kv in PlayerPrefs.All().OrderBy(kv => kv.Key, StringComparer.Ordinal))
					Say("prefs " + kv.Key + " = " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
				break;
			default: Say("? unknown command: " + command); break;
			}
		} catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is NullReferenceException) {
			Say("? " + command + ": " + e.Message);
		}
	}

	static float Number (string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Object (string name) {
		GameObject go = Engine.Find(name);
		if (go == null)
			throw new ArgumentException("no object named " + name);
		return go;
	}

	public static string Pose (Transform t) {
		Vector3 p = t.position, s = t.localScale;
		return string.Format(CultureInfo.InvariantCulture, "position ({0:0.00}, {1:0.00}, {2:0.00}) angle {3:0.0} scale ({4:0.00}, {5:0.00}, {6:0.00})",
			p.x, p.y, p.z, t.eulerAngles.z, s.x, s.y, s.z);
	}
}
