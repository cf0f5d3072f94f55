using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the Player does, on a save folder of its own, and drives it by the Player's commands.</summary>
public static class Game
{
	public static main.unity.GameMain Current;

	public static main.unity.GameMain Start()
	{
		// The running game ends (and saves) in its own folder before the new one is set, its
		// start-up worker too, which would otherwise write its saves into the new folder.
		if (Current != null) {
			WaitForStartUp();
		}
		GameObject.Quit();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "rt-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		Current = Player.Start();
		WaitForStartUp();
		return Current;
	}

	/// <summary>Waits, as a user does, for the service's start-up on its worker (the version check on the server first).</summary>
	public static void WaitForStartUp()
	{
		System.Threading.SpinWait.SpinUntil(() => system.BririlinService.GetInstance().start_, 5000);
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands) {
			Player.Command(c, Current);
		}
	}

	public static string Screen()
	{
		return string.Join("\n", GUI.Drawn);
	}

	public static bririlin.unity.form.FormBase Top()
	{
		return form.FormManager.GetInstance().GetTopForm();
	}
}
