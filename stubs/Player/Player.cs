// Stand-in for the Unity player: makes the GameObject with the game's start class, runs frames and
// reads commands, one a line, from the file given as argument or from standard input.
using System;
using System.IO;
using bririlin.unity.form;
using bririlin.unity.native;
using UnityEngine;

public static class Player
{
	/// <summary>Carries out one command line; false for quit.</summary>
	public static bool Command(string line, main.unity.GameMain game)
	{
		string[] w = line.Trim().Split(' ', 2);
		switch (w[0]) {
		case "wait":
			for (int n = int.Parse(w[1]); n > 0 && game.IsRunning(); n--) {
				GameObject.RunFrame();
			}
			break;
		case "tap":
			string[] xy = w[1].Split(' ');
			float s = IApplication.GetCurrentApp().GetScaleRatio() / 100;
			Input.SetMouse(true, int.Parse(xy[0]) * s, Screen.height - int.Parse(xy[1]) * s);
			GameObject.RunFrame();
			Input.SetMouse(false, Input.mousePosition.x, Input.mousePosition.y);
			GameObject.RunFrame();
			break;
		case "key":
			KeyCode key = Enum.Parse<KeyCode>(w[1]);
			Input.SetKey(key, true);
			GameObject.RunFrame();
			Input.SetKey(key, false);
			GameObject.RunFrame();
			break;
		case "pref":
			string[] kv = w[1].Split(' ', 2);
			PlayerPrefs.SetString(kv[0], kv.Length > 1 ? kv[1] : "");
			break;
		case "text":
			BririlinPlugin.TextAnswers.Enqueue(w.Length > 1 ? w[1] : null);
			break;
		case "screen":
			foreach (string d in GUI.Drawn) {
				Console.WriteLine(d);
			}
			Console.WriteLine("--");
			break;
		case "quit":
			return false;
		case "":
			break;
		default:
			Console.Error.WriteLine("unknown command: " + line);
			break;
		}
		return true;
	}

	/// <summary>The game server stand-in, started with the first game (the tests' in memory); Config.URL_SERVER points at it.</summary>
	public static GameServer Server;

	/// <summary>Makes the game's GameObject and runs its first frame.</summary>
	public static main.unity.GameMain Start()
	{
		if (Server == null) {
			Server = GameServer.Start(null);
		}
		bririlin.common.cfg.Config.URL_SERVER = Server.Url;
		GameObject.Quit();
		main.unity.GameMain game = new GameObject("GameMain").AddComponent<main.unity.GameMain>();
		GameObject.RunFrame();
		return game;
	}

	public static int Main(string[] args)
	{
		Application.persistentDataPath = Environment.GetEnvironmentVariable("SAVE_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
		Directory.CreateDirectory(Application.persistentDataPath);
		// The server is the installs' one: it keeps what it is sent in the working directory, for every later start.
		Server = GameServer.Start(Path.Combine(Directory.GetCurrentDirectory(), "game_server.log"));
		main.unity.GameMain game = Start();
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		while (game.IsRunning() && !Application.quitRequested && (line = input.ReadLine()) != null) {
			if (!Command(line, game)) {
				break;
			}
		}
		if (!game.IsRunning()) {
			Console.WriteLine("(no form left: the program ends)");
		}
		GameObject.Quit();
		return 0;
	}
}
