using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using EventObject = Com.EpixCode.Util.Events.EpixEvents.EventObject;

/// <summary>
/// The puzzle editor: pieces are dragged onto an empty board of the chosen size (or the puzzle
/// being edited), the board is played once to show it can be solved, then saved.
/// </summary>
public class CreatePuzzleState : BasicGameState {

	public static CreatePuzzleState instance;

	private CreatePuzzleView _myView;
	private PuzzelItemPanelController _itemPanel;

	private int _dotCount;
	private int _availableCount;
	/// <summary>
	/// The board as it was built, to tell on Back whether anything changed.
	/// </summary>
	private string _startData;

	void Awake() {
		instance = this;
	}

	#region Event Handler

	public override void OnStart() {
		view = CreatePuzzleView.Create();
		_myView = view as CreatePuzzleView;
		AddGUIListeners();
		// Moves counted on an earlier board would keep this one from ever counting as solved.
		GameManager.instance.ClearUsedBlocks();

		this.AddGlobalEventListener("EVENT_ITEM_PLACED", ItemPlacedHandler);
		this.AddGlobalEventListener("EVENT_ITEM_SCROLL_COUNT", ItemScrollCountHandler);
		this.AddGlobalEventListener("EVENT_PUZZLE_SOLVED", PuzzleSolvedHandler);

		_itemPanel = PuzzelItemPanelController.CreatePopUp(OnItemChosen, view.gameObject).GetComponent<PuzzelItemPanelController>();
		StartCoroutine(InitGrid());

		base.OnStart();
	}

	public override void OnEnd() {
		RemoveGUIListeners();
		this.RemoveGlobalEventListener("EVENT_ITEM_PLACED", ItemPlacedHandler);
		this.RemoveGlobalEventListener("EVENT_ITEM_SCROLL_COUNT", ItemScrollCountHandler);
		this.RemoveGlobalEventListener("EVENT_PUZZLE_SOLVED", PuzzleSolvedHandler);
		base.OnEnd();
	}
	#endregion

	#region Private methods

	private void AddGUIListeners() {
		_myView.onClickBack += OnClickBack;
		_myView.onClickSolve += OnClickSolve;
		_myView.onClickEdit += OnClickEdit;
		_myView.onClickReset += OnClickReset;
	}

	private void RemoveGUIListeners() {
		_myView.onClickBack -= OnClickBack;
		_myView.onClickSolve -= OnClickSolve;
		_myView.onClickEdit -= OnClickEdit;
		_myView.onClickReset -= OnClickReset;
	}

	/// <summary>
	/// Waits a frame so the grid controller has started (its data and drop listeners exist).
	/// </summary>
	IEnumerator InitGrid() {
		yield return null;
		if (CreatePuzzleManager.instance.editPuzzle) {
			_myView.GridController.EditGrid();
		} else {
			_myView.GridController.CreateGrid(CreatePuzzleManager.instance.selectedRow, CreatePuzzleManager.instance.selectedColumn);
		}
		_startData = BoardData();
	}

	private string BoardData() {
		return JsonSerializer.Serialize(_myView.GridController.GridData);
	}

	private List<object> ItemList {
		get { return (List<object>)_myView.GridController.GridData["item_list"]; }
	}

	private int CountItems(GridChild kind) {
		int count = 0;
		foreach (List<object> item in ItemList) {
			if ((int)item[0] == SavedDataManager.GridNameNumber(kind)) {
				count++;
			}
		}
		return count;
	}

	private void ShowError(PopUpType type) {
		PopUpPanelController.CreatePopUp(OnErrorClosed, type, ButtonType.ButtonType_Ok);
	}

	private void OnErrorClosed(bool yes) {
	}

	/// <summary>
	/// Back to the screen beneath, which rebuilds what it shows from the saved puzzles.
	/// </summary>
	private void Leave() {
		RemoveGUIListeners();
		GameManager.instance.FadeIn(0.5f);
		Invoke("PopState", 0.5f);
	}

	private void PopState() {
		stateManager.PopState();
		if (CreatePuzzleManager.instance.editPuzzle) {
			this.DispatchGlobalEvent("PUZZLE_PREVIEW_RESET_SCREEN");
		} else {
			this.DispatchGlobalEvent("YOUR_PUZZLE_RESET_SCREEN");
		}
	}
	#endregion

	#region Handle Events From View

	private void OnClickBack(GameObject go) {
		static_audiomanager.getInstance.PlayBtnSound();
		if (BoardData() != _startData) {
			PopUpPanelController.CreatePopUp(OnBackResult, PopUpType.Type_Puzzle_Unsaved);
		} else {
			Leave();
		}
	}

	private void OnBackResult(bool yes) {
		if (yes) {
			Leave();
		}
	}

	/// <summary>
	/// The board is played only when something is placed and every teleport and partner has its
	/// pair.
	/// </summary>
	private void OnClickSolve(GameObject go) {
		static_audiomanager.getInstance.PlayBtnSound();
		if (CountItems(GridChild.NULL) == ItemList.Count) {
			ShowError(PopUpType.Type_Error_Null);
		} else if (CountItems(GridChild.TELEPORT) % 2 != 0) {
			ShowError(PopUpType.Type_Error_Teleport);
		} else if (CountItems(GridChild.PARTNER_OPP) % 2 != 0) {
			ShowError(PopUpType.Type_Error_Partner_Opp);
		} else if (CountItems(GridChild.PARTNER_SAME) % 2 != 0) {
			ShowError(PopUpType.Type_Error_Partner_Same);
		} else {
			_itemPanel.HidePopUp();
			_myView.ShowSolveGrid();
		}
	}

	private void OnClickEdit(GameObject go) {
		static_audiomanager.getInstance.PlayBtnSound();
		_myView.ShowCreateGrid();
	}

	private void OnClickReset(GameObject go) {
		static_audiomanager.getInstance.PlayBtnSound();
		_myView.GridController.ResetGrid();
	}
	#endregion

	#region Handle Global Events

	/// <summary>
	/// A piece with variants was placed: the popup offers them (and, for a new piece, puts the
	/// first variant in at once).
	/// </summary>
	private void ItemPlacedHandler(EventObject eventObject) {
		_itemPanel.ShowPopUp((GridChild)eventObject.Params[0], (Vector3)eventObject.Params[1], (bool)eventObject.Params[2]);
	}

	/// <summary>
	/// The chosen variant takes the place of the piece on the selected cell.
	/// </summary>
	private void OnItemChosen(GameObject item) {
		if (item != null) {
			_myView.GridController.OnItemDrop(item);
		}
	}

	/// <summary>
	/// Teleports and partners come in pairs: their scroll item is off once two are on the board.
	/// </summary>
	private void ItemScrollCountHandler(EventObject eventObject) {
		_myView.EnableScrollItem((GridChild)eventObject.Params[0], (int)eventObject.Params[1] < 2);
	}

	private void PuzzleSolvedHandler(EventObject eventObject) {
		PopUpPanelController.CreatePopUp(OnSaveResult, PopUpType.Type_SavePuzzle);
	}

	/// <summary>
	/// Saves a new puzzle, or puts the edited one in its old place, unless the same puzzle is
	/// already saved.
	/// </summary>
	private void OnSaveResult(bool yes) {
		if (!yes) {
			return;
		}
		string json = BoardData();
		int row = CreatePuzzleManager.instance.selectedRow;
		if (SavedDataManager.PuzzleExists(json, row)) {
			ShowError(PopUpType.Type_Error_Puzzle_Exist);
			return;
		}
		if (CreatePuzzleManager.instance.editPuzzle) {
			SavedDataManager.ReplacePuzzle(row, CreatePuzzleManager.instance.puzzleToPreviewIndex, json);
		} else {
			SavedDataManager.SavePuzzle(json, row);
		}
		Leave();
	}
	#endregion

	#region Counts

	public void ResetLabelCount() {
		_dotCount = 0;
		_availableCount = 0;
	}

	public void UpdateAvailableCount(int count) {
		_availableCount += count;
	}

	public void UpdateDotCount(int count) {
		_dotCount += count;
	}

	public void UpdateCountLabel() {
		_myView.LblDots.text = _dotCount.ToString();
		_myView.LblAvailable.text = _availableCount.ToString();
	}
	#endregion
}
