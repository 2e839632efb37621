// Stand-in for the Unity engine (UnityEngine): Application (scene loading), Time, Screen (a fixed 640x1136), Debug
// (to the console) and Input (what the host presses). Not the real engine; only the members this game calls.
using System;

namespace UnityEngine
{
	public static class Application
	{
		// Destroys every scene object and builds scene index (registered with Engine.RegisterScene).
		public static void LoadLevel(int index) { Engine.LoadScene(index); }

		// Builds scene index beside what is there.
		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			Engine.BuildScene(index);
			return new AsyncOperation();
		}
	}

	public static class Time
	{
		internal static double now;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
			Engine.Errors.Add(message == null ? "null" : message.ToString());
		}
	}

	public static class Input
	{
		// True during the one frame after the host's Engine.PressKey / PressMouseButton.
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return Engine.buttonsDown.Contains(button); }
	}

	public enum KeyCode
	{
		Escape = 27
	}
}
