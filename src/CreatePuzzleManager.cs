using UnityEngine;

/// <summary>
/// What the puzzle maker's screens hand on to each other: the board size chosen, the puzzle to
/// preview and whether the editor opens it to edit.
/// </summary>
public class CreatePuzzleManager : MonoBehaviour {

	public static CreatePuzzleManager instance;

	public int selectedRow;
	public int selectedColumn;
	public int puzzleToPreviewIndex;
	public bool editPuzzle;

	void Awake() {
		instance = this;
	}
}
