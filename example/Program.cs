using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: builds scene 0, runs frames at 30 a second of game time and turns the lines
/// of standard input into touches. See README.md for the commands.
/// </summary>
public static class Program {

	private const float FRAME = 1f / 30f;

	public static void Main() {
		PlayerPrefs.FilePath = "playerprefs.json";
		Scenes.Register();
		Engine.LoadScene(0);
		Engine.Step(FRAME);

		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			try {
				Run(line);
			} catch (Exception e) {
				Console.WriteLine("? " + e.Message);
			}
		}

		Console.WriteLine("errors logged by the game: " + Engine.Errors.Count);
		foreach (string error in Engine.Errors) {
			Console.WriteLine(error);
		}
	}

	/// <summary>
	/// Carries out one touch command, then runs a frame (all but show).
	/// </summary>
	public static void Run(string line) {
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) {
			return;
		}
		switch (words[0]) {
		case "click":
			UICamera.Notify(Find(words[1]), "OnClick", null);
			break;
		case "swipe":
			Swipe(Find(words[1]), words[2]);
			break;
		case "drag":
			Drag(Find(words[1]), Number(words[2]), Number(words[3]));
			break;
		case "type":
			Find(words[1]).GetComponentInChildren<UILabel>().text = string.Join(" ", words.Skip(2));
			break;
		case "key":
			if (words[1] != "escape") {
				throw new ArgumentException("only 'key escape' is known");
			}
			Engine.PressKey(KeyCode.Escape);
			break;
		case "tap":
			Engine.PressMouseButton(0);
			break;
		case "wait":
			for (int i = Mathf.RoundToInt(Number(words[1]) / FRAME); i > 1; i--) {
				Engine.Step(FRAME);
			}
			break;
		case "show":
			if (words.Length > 1) {
				Show(Find(words[1]).transform, 0);
			} else {
				foreach (GameObject root in Engine.SceneRoots.ToList()) {
					Show(root.transform, 0);
				}
			}
			return;
		default:
			throw new ArgumentException("unknown command " + words[0]);
		}
		Engine.Step(FRAME);
	}

	private static void Swipe(GameObject block, string direction) {
		Vector2 delta = direction == "up" ? new Vector2(0, 100) : direction == "down" ? new Vector2(0, -100)
			: direction == "left" ? new Vector2(-100, 0) : direction == "right" ? new Vector2(100, 0)
			: throw new ArgumentException("swipe up, down, left or right");
		UICamera.Notify(block, "OnPress", true);
		UICamera.Notify(block, "OnDrag", delta);
		UICamera.Notify(block, "OnPress", false);
	}

	private static void Drag(GameObject item, float dx, float dy) {
		UICamera.Notify(item, "OnDragStart", null);
		UICamera.Notify(item, "OnDrag", new Vector2(dx, dy));
		UICamera.Notify(item, "OnDragEnd", null);
	}

	public static GameObject Find(string path) {
		string[] parts = path.Split('/', 2);
		foreach (GameObject root in Engine.SceneRoots) {
			if (root.name == parts[0]) {
				Transform found = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
				if (found != null) {
					return found.gameObject;
				}
			}
		}
		throw new ArgumentException("no object at " + path);
	}

	private static void Show(Transform t, int depth) {
		if (!t.gameObject.activeInHierarchy) {
			return;
		}
		string line = new string(' ', depth * 2) + t.name;
		UILabel label = t.GetComponent<UILabel>();
		if (label != null) {
			line += "  \"" + label.text + "\"";
		}
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) {
			line += "  [" + sprite.spriteName + "]";
		}
		Console.WriteLine(line);
		foreach (Transform child in t) {
			Show(child, depth + 1);
		}
	}

	private static float Number(string text) {
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
