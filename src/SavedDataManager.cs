using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Everything the game keeps between runs, stored in PlayerPrefs through SaveData. A puzzle is kept as
/// the JSON of {"row": r, "column": c, "item_list": [[kind, direction, dots], ...]} and read back as
/// Dictionary&lt;string, object&gt; and List&lt;object&gt;.
/// </summary>
public class SavedDataManager : MonoBehaviour {

	public static SavedDataManager instance;

	// Made puzzles are kept per board size; row 0 indexes them over all sizes, smallest first.
	const int MIN_ROW = 3;
	const int MAX_ROW = 7;

	const string TUTORIAL_KEY = "TUTORIAL_DONE";
	public const string SFX_KEY = "SFX_ON";
	public const string BGM_KEY = "BGM_ON";
	const string RECEIVED_COUNT_KEY = "RECEIVED_COUNT";
	const string MORE_PUZZLE_KEY = "MORE_PUZZLE_SAVED";

	static SaveData data { get { return SaveData.getInstance; } }

	void Awake() {
		instance = this;
	}

	#region STAGES

	/// <summary>
	/// The clear flag sits under the key StageGridController registers: mode_page_stage.
	/// </summary>
	public bool GetClearStages(GameMode mode, int page, int stage) {
		return data.getBoolData(mode + "_" + page + "_" + stage);
	}

	public void SaveClearStages(GameMode mode, int page, int stage) {
		SaveBool(mode + "_" + page + "_" + stage, true);
	}

	public void SaveLevelCleared(GameMode mode, int page) {
		SaveBool(mode + "_" + page + "_CLEARED", true);
	}

	public static string StageLockKey(GameMode mode, int page, int stage) {
		return "LOCK_" + mode + "_" + page + "_" + stage;
	}

	/// <summary>
	/// Stage 1 is always open; another stage is locked while its lock flag is set.
	/// </summary>
	public static bool StageIsLocked(GameMode mode, int page, int stage) {
		return stage != 1 && data.getBoolData(StageLockKey(mode, page, stage));
	}

	/// <summary>
	/// Unlocks stage number stage (callers pass the number they mean).
	/// </summary>
	public static void UnlockNextStage(GameMode mode, int page, int stage) {
		SaveBool(StageLockKey(mode, page, stage), false);
	}

	#endregion

	#region SETTINGS

	public bool GetTutorialStatus() {
		return data.getBoolData(TUTORIAL_KEY);
	}

	public void SaveTutorialStatus(bool done) {
		SaveBool(TUTORIAL_KEY, done);
	}

	/// <summary>
	/// Sound is on until the player turns it off; the audio manager reads it before this manager wakes.
	/// </summary>
	public static bool SoundStatus(string key) {
		data.addBoolData(key, true);
		return data.getBoolData(key);
	}

	public bool GetSFXStatus() {
		return SoundStatus(SFX_KEY);
	}

	public void SaveSFXStatus(bool on) {
		SaveBool(SFX_KEY, on);
	}

	public bool GetBGMStatus() {
		return SoundStatus(BGM_KEY);
	}

	public void SaveBGMStatus(bool on) {
		SaveBool(BGM_KEY, on);
	}

	/// <summary>
	/// True once a board kind has been seen (its intro shown).
	/// </summary>
	public bool GetNewObject(string kind) {
		return data.getBoolData("SEEN_" + kind);
	}

	public void SaveNewObject(string kind, bool seen) {
		SaveBool("SEEN_" + kind, seen);
	}

	/// <summary>
	/// Erases everything; each setting reads as its default again.
	/// </summary>
	public void DeleteAllData() {
		data.deleteAllData();
		data.saveData();
	}

	#endregion

	#region NUMBER CODES

	public static int GridNameNumber(GridChild kind) {
		return (int)kind;
	}

	public static GridChild GridName(int number) {
		return (GridChild)number;
	}

	public static int DirectionNumber(Swipe direction) {
		return (int)direction;
	}

	public static Swipe Direction(int number) {
		return (Swipe)number;
	}

	#endregion

	#region MADE PUZZLES

	public static int SavedPuzzleCount(int row) {
		return data.getIntData(PuzzleCountKey(row));
	}

	public static int TotalSavedPuzzleCount() {
		int total = 0;
		for (int row = MIN_ROW; row <= MAX_ROW; row++) {
			total += SavedPuzzleCount(row);
		}
		return total;
	}

	public static object SavedPuzzleWithIndex(int index, int row) {
		Locate(ref index, ref row);
		return Parse(data.getStringData(PuzzleKey(row, index)));
	}

	/// <summary>
	/// Removes a made puzzle; the later ones of its size move up one place.
	/// </summary>
	public static void DeleteSavedPuzzle(int row, int index) {
		Locate(ref index, ref row);
		int count = SavedPuzzleCount(row);
		for (int i = index; i < count - 1; i++) {
			data.setStringData(PuzzleKey(row, i), data.getStringData(PuzzleKey(row, i + 1)));
		}
		data.deleteData(PuzzleKey(row, count - 1));
		SaveInt(PuzzleCountKey(row), count - 1);
	}

	/// <summary>
	/// Adds a made puzzle (its JSON) after the others of its size.
	/// </summary>
	public static void SavePuzzle(string json, int row) {
		int count = SavedPuzzleCount(row);
		data.addStringData(PuzzleKey(row, count), Normalize(json));
		SaveInt(PuzzleCountKey(row), count + 1);
	}

	/// <summary>
	/// Puts json in the place of the made puzzle being edited.
	/// </summary>
	public static void ReplacePuzzle(int row, int index, string json) {
		Locate(ref index, ref row);
		data.setStringData(PuzzleKey(row, index), Normalize(json));
		data.saveData();
	}

	/// <summary>
	/// True when a made puzzle of that size has the same cells (kinds, directions, dots) and size.
	/// </summary>
	public static bool PuzzleExists(string json, int row) {
		string puzzle = Normalize(json);
		for (int i = 0; i < SavedPuzzleCount(row); i++) {
			if (data.getStringData(PuzzleKey(row, i)) == puzzle) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Up to count of the player's made puzzles, picked at random, as JSON.
	/// </summary>
	public static List<string> GetRandomPuzzle(int count) {
		List<string> puzzles = new List<string>();
		for (int row = MIN_ROW; row <= MAX_ROW; row++) {
			for (int i = 0; i < SavedPuzzleCount(row); i++) {
				puzzles.Add(data.getStringData(PuzzleKey(row, i)));
			}
		}
		List<string> picked = new List<string>();
		while (picked.Count < count && puzzles.Count > 0) {
			int pick = Random.Range(0, puzzles.Count);
			picked.Add(puzzles[pick]);
			puzzles.RemoveAt(pick);
		}
		return picked;
	}

	static string PuzzleCountKey(int row) {
		return "PUZZLE_COUNT_" + row;
	}

	static string PuzzleKey(int row, int index) {
		return "PUZZLE_" + row + "_" + index;
	}

	/// <summary>
	/// Row 0 means an index over all sizes, smallest size first: turns it into the size and the
	/// index within that size.
	/// </summary>
	static void Locate(ref int index, ref int row) {
		if (row != 0) {
			return;
		}
		row = MIN_ROW;
		while (row < MAX_ROW && index >= SavedPuzzleCount(row)) {
			index -= SavedPuzzleCount(row);
			row++;
		}
	}

	/// <summary>
	/// One JSON form for every puzzle (row, column, item_list), so equal puzzles give equal text.
	/// </summary>
	static string Normalize(string json) {
		Dictionary<string, object> puzzle = (Dictionary<string, object>)Parse(json);
		Dictionary<string, object> form = new Dictionary<string, object>();
		form["row"] = puzzle["row"];
		form["column"] = puzzle["column"];
		form["item_list"] = puzzle["item_list"];
		return JsonSerializer.Serialize(form);
	}

	#endregion

	#region RECEIVED PUZZLES

	/// <summary>
	/// Adds a received puzzle (its JSON) at the end, marked new.
	/// </summary>
	public static void SaveReceivedPuzzleData(string json) {
		int count = ReceivedPuzzleCount();
		data.addStringData("RECEIVED_" + count, json);
		data.addBoolData("RECEIVED_NEW_" + count, true);
		SaveInt(RECEIVED_COUNT_KEY, count + 1);
	}

	public static int ReceivedPuzzleCount() {
		return data.getIntData(RECEIVED_COUNT_KEY);
	}

	public static object ReceivedPuzzleWithIndex(int index) {
		return Parse(data.getStringData("RECEIVED_" + index));
	}

	public bool CheckNewReceivedPuzzle(int index) {
		return data.getBoolData("RECEIVED_NEW_" + index);
	}

	public static void ClearNewReceived(int index) {
		data.setBoolData("RECEIVED_NEW_" + index, false);
		data.saveData();
	}

	/// <summary>
	/// How many of the bundled extra puzzles have been taken.
	/// </summary>
	public static int MorePuzzleSaved() {
		return data.getIntData(MORE_PUZZLE_KEY);
	}

	public static void UpdateMorePuzzleSaved(int count) {
		SaveInt(MORE_PUZZLE_KEY, MorePuzzleSaved() + count);
	}

	#endregion

	#region STORAGE

	/// <summary>
	/// Registers the key if it is new, then sets it (SaveInt likewise).
	/// </summary>
	static void SaveBool(string key, bool value) {
		data.addBoolData(key, value);
		data.setBoolData(key, value);
		data.saveData();
	}

	static void SaveInt(string key, int value) {
		data.addIntData(key, value);
		data.setIntData(key, value);
		data.saveData();
	}

	/// <summary>
	/// JSON text to Dictionary&lt;string, object&gt;, List&lt;object&gt;, int, double, string and bool.
	/// </summary>
	static object Parse(string json) {
		using (JsonDocument document = JsonDocument.Parse(json)) {
			return ToObject(document.RootElement);
		}
	}

	static object ToObject(JsonElement element) {
		switch (element.ValueKind) {
		case JsonValueKind.Object:
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			foreach (JsonProperty property in element.EnumerateObject()) {
				dictionary[property.Name] = ToObject(property.Value);
			}
			return dictionary;
		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach (JsonElement item in element.EnumerateArray()) {
				list.Add(ToObject(item));
			}
			return list;
		case JsonValueKind.Number:
			int number;
			if (element.TryGetInt32(out number)) {
				return number;
			}
			return element.GetDouble();
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.True:
		case JsonValueKind.False:
			return element.GetBoolean();
		default:
			return null;
		}
	}

	#endregion
}
