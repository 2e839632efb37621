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
			UICamera.Notify(Touched(PathOf(words, 0)), "OnClick", null);
			break;
		case "swipe":
			Swipe(Touched(PathOf(words, 1)), words[words.Length - 1]);
			break;
		case "drag":
			Drag(Touched(PathOf(words, 2)), Number(words[words.Length - 2]), Number(words[words.Length - 1]));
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
				Show(Find(PathOf(words, 0)).transform, 0);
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

	/// <summary>
	/// The path of a command: the words after its name, less the last ones it takes (a name may
	/// hold spaces, as "Chat Area" does).
	/// </summary>
	private static string PathOf(string[] words, int trailing) {
		return string.Join(" ", words.Skip(1).Take(words.Length - 1 - trailing));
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
		Vector3 scale = item.transform.parent != null ? item.transform.parent.lossyScale : Vector3.one;
		Vector3 end = item.transform.position + new Vector3(dx * scale.x, dy * scale.y, 0f);
		UICamera.Notify(item, "OnDragStart", null);
		// A finger moves in small steps, and the game looks at where the item is on each of them.
		int steps = Mathf.Max(1, Mathf.CeilToInt(new Vector2(dx, dy).magnitude / 10f));
		for (int i = 0; i < steps; i++) {
			UICamera.Notify(item, "OnDrag", new Vector2(dx / steps, dy / steps));
		}
		UICamera.hoveredObject = null;
		foreach (GameObject root in Engine.SceneRoots) {
			FindUnder(root.transform, end, item.transform);
		}
		UICamera.Notify(item, "OnDragEnd", null);
	}

	/// <summary>
	/// As a raycast would: the last active object in the hierarchy whose enabled box collider
	/// holds the point (the dragged item aside) is the one the drag ends over.
	/// </summary>
	private static void FindUnder(Transform t, Vector3 point, Transform item) {
		if (!t.gameObject.activeInHierarchy || t == item) {
			return;
		}
		BoxCollider box = t.GetComponent<BoxCollider>();
		if (box != null && box.enabled) {
			Vector3 scale = t.lossyScale;
			Vector3 centre = t.position + new Vector3(box.center.x * scale.x, box.center.y * scale.y, 0f);
			if (Mathf.Abs(point.x - centre.x) <= Mathf.Abs(box.size.x * scale.x) / 2f
				&& Mathf.Abs(point.y - centre.y) <= Mathf.Abs(box.size.y * scale.y) / 2f) {
				UICamera.hoveredObject = t.gameObject;
			}
		}
		foreach (Transform child in t) {
			FindUnder(child, point, item);
		}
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

	/// <summary>
	/// The object a touch reaches: as a raycast would, it misses an object whose collider is off.
	/// </summary>
	private static GameObject Touched(string path) {
		GameObject go = Find(path);
		Collider collider = go.GetComponent<Collider>();
		if (collider != null && !collider.enabled) {
			throw new ArgumentException(path + " takes no touch now");
		}
		return go;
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
