using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does and drives it with the example's touch commands.
/// </summary>
public static class Harness {

	/// <summary>A fresh engine with no saved data: scene 0, then frames until the menu shows.</summary>
	public static void StartGame() {
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene(0);
		Wait(7f);
	}

	/// <summary>Runs one touch command of the example (click, swipe, drag, type, key, tap, wait).</summary>
	public static void Run(string command) {
		Program.Run(command);
	}

	public static void Wait(float seconds) {
		Program.Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	public static GameObject Find(string path) {
		return Program.Find(path);
	}

	public static string Text(string path) {
		return Find(path).GetComponent<UILabel>().text;
	}

	public static void NoErrors() {
		Assert.Empty(Engine.Errors);
	}
}
