/*
 * Runs the game's scripts on a simulated engine and drives them from typed commands, one per line.
 * Run reads the options, points the engine, platform and prefs at this session, and starts the
 * local Muneris server. It then installs Levels.Build and loads level 0, which is why the builder
 * is set first. Each line is split into words and passed to Command, which feeds frames, input or
 * triggers to the engine, or prints the state through Show. Shutdown quits the engine before
 * stopping the server.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the Unity engine's part for the game's scripts. It builds each level's scene,
/// runs frames, turns typed commands into touches, keys and tilt, and prints what the screen shows
/// and what the device does.
/// </summary>
public static class Host
{
	public static int Main(string[] args)
	{
		return Run(args, Console.In, Console.Out);
	}

	/// <summary>Options: --platform Android|IPhonePlayer, --prefs FILE. Then one command a line.</summary>
	public static int Run(string[] args, TextReader input, TextWriter output)
	{
		string prefs = null;
		RuntimePlatform platform = RuntimePlatform.Android;
		// Options are read in pairs, so a last option without a value is ignored; an unknown one
		// returns 2 before any setup.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--prefs") prefs = args[i + 1];
			else if (args[i] == "--platform") platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
			else { output.WriteLine("unknown option " + args[i]); return 2; }
		}
		Engine.Device = output;
		Application.platform = platform;
		Levels.Platform = platform;
		PlayerPrefs.Open(prefs);
		string data = Path.Combine(AppContext.BaseDirectory, "Muneris");
		// Manager.Request posts to this address.
		Muneris.Manager.ServerURL = MunerisServer.Start(Path.Combine(data, "envars.json"), Path.Combine(data, "messages.json"));
		Engine.LevelBuilder = Levels.Build;
		Engine.LoadLevel(0);
		string line;
		// Reading stops at "quit", at end of input, or once a frame has asked the engine to quit.
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			if (!Command(words, output)) output.WriteLine("unknown command: " + line);
		}
		Engine.Quit();
		MunerisServer.Stop();
		return 0;
	}

	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	static bool Command(string[] words, TextWriter output)
	{
		switch (words[0])
		{
			case "frames":
				// Stops before the full count if a frame asks to quit.
				for (int i = 0, n = int.Parse(words[1]); i < n && !Engine.QuitRequested; i++) Engine.Frame();
				return true;
			case "tap":
				// Typed y counts from the top, the touch's from the bottom: with a height of 480,
				// "tap 100 80" touches at (100, 400).
				Input.Touch(Number(words[1]), UnityEngine.Screen.height - Number(words[2]));
				return true;
			case "key":
				// Only escape is known; any other key is reported as an unknown command.
				if (words[1] != "escape") return false;
				Input.PressKey(KeyCode.Escape);
				return true;
			case "tilt":
				Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), -1);
				return true;
			case "enter":
			case "exit":
				GameObject ball = GameObject.FindWithTag("Player");
				GameObject target = Find(words[1]);
				// A missing ball or target is reported but still counts as handled, so no
				// unknown-command line follows.
				if (ball == null || target == null) { output.WriteLine("no " + (ball == null ? "ball" : words[1]) + " here"); return true; }
				Engine.Trigger(ball, target, words[0] == "enter");
				return true;
			case "pause":
			case "resume":
				Engine.Pause(words[0] == "pause");
				return true;
			case "show":
				Show(output);
				return true;
		}
		return false;
	}

	static GameObject Find(string name)
	{
		return Engine.Objects.FirstOrDefault(go => go.name == name);
	}

	/// <summary>A line of states, then one line per visible sprite, button and text.</summary>
	static void Show(TextWriter output)
	{
		GameObject ball = GameObject.FindWithTag("Player");
		// Spaces are stripped from the position so it stays one word on the line.
		output.WriteLine(string.Format("state {0} title {1} play {2} tutorial {3} upgrade {4} level {5} lives {6} epoints {7} ball {8} material {9}",
			Game.State, Game.TitleState, Game.PlayState, Game.TutorialState, Game.UpgradeState, Application.loadedLevel, Game.Lives,
			PlayerPref.keys == null ? 0 : PlayerPref.GetInt("Epoints"),
			ball == null ? "-" : ball.transform.position.ToString().Replace(" ", ""),
			ball == null || ball.renderer == null ? "-" : ball.renderer.material.name));
		foreach (string line in UI.Describe()) output.WriteLine(line);
	}
}
