using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads the game's texts from the data files in Resources/Data: the chapter titles, the texts of each
/// stage (read in order through keyIndex), the riddles with their answers and the bundled extra puzzles.
/// </summary>
public class CsvManager : MonoBehaviour {

	private const string TITLES = "Data/Titles";
	private const string STAGE_TEXTS = "Data/StageTexts";
	private const string MORE_PUZZLE = "Data/MorePuzzle";

	public static CsvManager instance;

	/// <summary>
	/// How many texts of the current stage were read; back to 0 when a stage loads.
	/// </summary>
	public int keyIndex;

	// Title by "mode_index"; stage records by "MODE_page_stage", the texts in order of the file.
	private Dictionary<string, string> _titles = new Dictionary<string, string>();
	private Dictionary<string, List<string>> _texts = new Dictionary<string, List<string>>();
	private Dictionary<string, string> _riddles = new Dictionary<string, string>();
	private Dictionary<string, string> _answers = new Dictionary<string, string>();
	private List<string> _morePuzzles;
	private GameObject _textStage;

	void Awake() {
		instance = this;

		// Titles.csv: mode,index,title
		foreach (string[] record in Read(TITLES, 3)) {
			_titles[record[0] + "_" + record[1]] = record[2];
		}

		// StageTexts.csv: MODE,page,stage,kind,text with kind TEXT, RIDDLE or ANSWER
		foreach (string[] record in Read(STAGE_TEXTS, 5)) {
			string stage = record[0] + "_" + record[1] + "_" + record[2];
			switch (record[3]) {
			case "RIDDLE":
				_riddles[stage] = record[4];
				break;
			case "ANSWER":
				_answers[stage] = record[4];
				break;
			default:
				if (!_texts.ContainsKey(stage)) {
					_texts[stage] = new List<string>();
				}
				_texts[stage].Add(record[4]);
				break;
			}
		}

		// MorePuzzle.txt: one saved-form puzzle JSON a line
		_morePuzzles = Lines(MORE_PUZZLE);
	}

	#region STAGE TEXTS

	/// <summary>
	/// The text number keyIndex of the stage being played.
	/// </summary>
	public string GetCSVText() {
		// A stage loaded anew, another one or the same one again, is read from its first text.
		if (GameManager.instance.loadedStage != _textStage) {
			_textStage = GameManager.instance.loadedStage;
			keyIndex = 0;
		}
		return _texts[CurrentStage()][keyIndex];
	}

	public string GetRiddles() {
		return _riddles[CurrentStage()];
	}

	public string GetRiddleAnswers() {
		return _answers[CurrentStage()];
	}

	/// <summary>
	/// mode 0: the cases chapters, 1: the riddle chapters (their page titles), 2: the riddle chapters
	/// finished; index is the chapter's page.
	/// </summary>
	public string GetTitle(int mode, int index) {
		return _titles[mode + "_" + index];
	}

	#endregion

	#region MORE PUZZLE

	public int MorePuzzleCount() {
		return _morePuzzles.Count;
	}

	/// <summary>
	/// Up to count bundled puzzles from number start on.
	/// </summary>
	public List<string> GetMorePuzzle(int start, int count) {
		return _morePuzzles.GetRange(start, Mathf.Min(count, _morePuzzles.Count - start));
	}

	#endregion

	#region Private methods

	/// <summary>
	/// The stage of GameManager as the data names it: MODE_page_stage, the stage one-based.
	/// </summary>
	private string CurrentStage() {
		GameManager gm = GameManager.instance;
		return gm.gameMode + "_" + gm.currentStageMode + "_" + (gm.currentStage + 1);
	}

	private List<string[]> Read(string path, int fields) {
		List<string[]> records = new List<string[]>();
		foreach (string line in Lines(path)) {
			records.Add(line.Split(new char[] { ',' }, fields));
		}
		return records;
	}

	private List<string> Lines(string path) {
		TextAsset data = Resources.Load(path) as TextAsset;
		List<string> lines = new List<string>();
		foreach (string line in data.text.Split('\n')) {
			if (line.Trim().Length > 0) {
				lines.Add(line.Trim());
			}
		}
		return lines;
	}

	#endregion
}
