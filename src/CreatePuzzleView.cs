/*
 * Builds the create/edit puzzle panel and switches it between two modes: the creation grid with
 * its scroll view of draggable items, and a solve preview that builds a board from the creation
 * grid's data. Button clicks are forwarded through public delegates, and several child objects are
 * found through properties that cache the first lookup. On Start the scroll items are gathered,
 * and the teleport and partner items are remembered so EnableScrollItem can toggle them by
 * GridChild value.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatePuzzleView : BasicView {


	private const string CREATE_PUZZLE_PANEL = "Prefabs/GUI/CreatePuzzlePanel_2";
	private const string CENTER = "CenterAnchor";

	private const string BTN_BACK = "BottomLeftAnchor/BtnBack";
	private const string BTN_SOLVE = "BottomRightAnchor/BtnSolve";
	private const string BTN_EDIT = "BottomRightAnchor/BtnEdit";
	private const string BTN_RESET = "BottomAnchor/BtnReset";
	private const string GRID = "CenterAnchor/Grid";
	private const string SCROLL_VIEW = "CenterAnchor/ScrollView";
	private const string SCROLL_VIEW_GRID = "CenterAnchor/ScrollView/UIGrid";
	private const string STAGE = "CenterAnchor/Stage";
	private const string BOARD = "CenterAnchor/Stage/Board";
	private const string TITLE = "CenterAnchor/Title";
	private const string SCROLL_BAR = "CenterAnchor/ScrollBar";
	private const string LBL_DOTS = "CenterAnchor/Dot/LblDotCount";
	private const string LBL_AVAILABLE = "CenterAnchor/Available/LblAvailableCount";
	#region Public Delegate

	public UIEventListener.VoidDelegate onClickBack;
	public UIEventListener.VoidDelegate onClickSolve;
	public UIEventListener.VoidDelegate onClickEdit;
	public UIEventListener.VoidDelegate onClickReset;
	#endregion

	/// <summary>
	/// Filled by SaveScrollItemList during Start. A field stays null if no item of that kind is in
	/// the scroll grid, and EnableScrollItem needs Start to have run first.
	/// </summary>
	private PuzzleDragDropItem _teleportScrollItem;
	private PuzzleDragDropItem _partnerOppositeScrollItem;
	private PuzzleDragDropItem _partnerSameScrollItem;

	private List<PuzzleDragDropItem> _scrollItemList = new List<PuzzleDragDropItem>();
	private GameObject _scrollBar;
	private CreateGridController _createGridController;
	private GameObject _centerAnchor;
	private GameObject _stage;
	private UILabel _lblDots;
	private UILabel _lblAvailable;

	public static CreatePuzzleView Create() {
		return BasicView.Create<CreatePuzzleView>(CREATE_PUZZLE_PANEL);
	}

	private void Awake() {
		UIEventListener.Get (GetChild (BTN_BACK)).onClick += OnClickBack;
		UIEventListener.Get (GetChild (BTN_SOLVE)).onClick += OnClickSolve;
		UIEventListener.Get (GetChild (BTN_EDIT)).onClick += OnClickEdit;
		UIEventListener.Get (GetChild (BTN_RESET)).onClick += OnClickReset;
	}

	private void Start () {
		// ShowCreateGrid picks the title the same way when returning from the solve preview.
		if (CreatePuzzleManager.instance.editPuzzle) {
			GetChild (TITLE).GetComponent<UILabel> ().text = "Edit";
		} else {
			GetChild (TITLE).GetComponent<UILabel> ().text = "Create";
		}
		Transform scrollGrid = GetChild (SCROLL_VIEW_GRID).transform;
		for (int i = 0; i < scrollGrid.childCount; i++) {
			// Only children whose name contains "Item" count as drag items, and each is refreshed
			// before it is listed.
			if (scrollGrid.GetChild (i).name.Contains ("Item")) {
				PuzzleDragDropItem scrollItem = scrollGrid.GetChild (i).GetComponent<PuzzleDragDropItem>();
				scrollItem.UpdateUI();
				_scrollItemList.Add (scrollItem);
			}
		}
		SaveScrollItemList ();
		// The Edit button stays hidden until ShowSolveGrid shows it.
		GetChild (BTN_EDIT).SetActive (false);
	}

	#region Private methods

	private void OnClickBack(GameObject go) {
		if (onClickBack != null) {
			onClickBack (go);
		}
	}

	private void OnClickSolve(GameObject go) {
		if (onClickSolve != null) {
			onClickSolve (go);
		}
	}

	private void OnClickEdit(GameObject go) {
		if (onClickEdit != null) {
			onClickEdit (go);
		}
	}

	private void OnClickReset(GameObject go) {
		if (onClickReset != null) {
			onClickReset (go);
		}
	}
	#endregion

	public GameObject ScrollBar {
		get {
			// The lookup result is cached. Unity's == null check also repeats the lookup if the
			// cached object was destroyed.
			if (_scrollBar == null) {
				_scrollBar = GetChild(SCROLL_BAR);
			}
			return _scrollBar;
		}
	}

	public CreateGridController GridController {
		get {
			if (_createGridController == null) {
				_createGridController = GetChild (GRID).GetComponent<CreateGridController> ();
			}
			return _createGridController;
		}
	}

	public GameObject CenterAnchor {
		get {
			if (_centerAnchor == null) {
				_centerAnchor = GetChild(CENTER);
			}
			return _centerAnchor;
		}
	}

	public GameObject Stage {
		get {
			if (_stage == null) {
				_stage = GetChild(STAGE);
			}
			return _stage;
		}
	}

	public UILabel LblDots {
		get {
			if (_lblDots == null) {
				_lblDots = GetChild(LBL_DOTS).GetComponent<UILabel>();
			}
			return _lblDots;
		}
	}

	public UILabel LblAvailable {
		get {
			if (_lblAvailable == null) {
				_lblAvailable = GetChild(LBL_AVAILABLE).GetComponent<UILabel>();
			}
			return _lblAvailable;
		}
	}

	public void ShowSolveGrid() {
		GetChild (TITLE).GetComponent<UILabel> ().text = "Solve Puzzle";
		GetChild (GRID).SetActive (false);
		GetChild (SCROLL_VIEW).SetActive (false);

		// The stage is made active while the board is built from the creation grid's data. It is
		// then made inactive while UpdateUI is added and refreshed, and made active again before
		// the pins animate.
		GetChild (STAGE).SetActive (true);
		GetChild(BOARD).GetComponent<GridMaker>().InitGridMaker(GridController.GridData);
		GetChild (STAGE).SetActive (false);

		GameObject stage = GetChild(STAGE);
		// AddMissingComponent reuses an UpdateUI already on the stage, so repeated solve previews
		// do not stack components.
		UpdateUI updateUI = NGUITools.AddMissingComponent<UpdateUI>(stage);
		updateUI.UpdateDotUI();
		updateUI.UpdateGrid();

		GetChild (STAGE).SetActive (true);
		GetChild(BOARD).GetComponent<GridMaker>().AnimatePins(true);
		// Solve and Edit swap visibility here, and ShowCreateGrid swaps them back.
		GetChild (BTN_SOLVE).SetActive (false);
		GetChild (BTN_EDIT).SetActive (true);
	}

	public void ShowCreateGrid() {
		if (CreatePuzzleManager.instance.editPuzzle) {
			GetChild (TITLE).GetComponent<UILabel> ().text = "Edit";
		} else {
			GetChild (TITLE).GetComponent<UILabel> ().text = "Create";
		}
		// Clears GameManager's used blocks and resets the board before the creation grid and
		// scroll view are shown again.
		GameManager.instance.ClearUsedBlocks ();
		GetChild (BOARD).GetComponent<GridMaker> ().ResetGrid ();

		GetChild (STAGE).SetActive (false);
		GetChild (SCROLL_VIEW).SetActive (true);
		GetChild (GRID).SetActive (true);
		GetChild (BTN_SOLVE).SetActive (true);
		GetChild (BTN_EDIT).SetActive (false);
	}

	private void SaveScrollItemList() {
		// If several items share a kind, the last one in list order is kept, and items of any
		// other kind are ignored.
		foreach (PuzzleDragDropItem item in _scrollItemList) {
			if (item.GetGrid().childName == GridChild.TELEPORT) {
				_teleportScrollItem = item;
			} else if (item.GetGrid().childName == GridChild.PARTNER_OPP) {
				_partnerOppositeScrollItem = item;
			} else if (item.GetGrid().childName == GridChild.PARTNER_SAME) {
				_partnerSameScrollItem = item;
			}
		}
	}

	/// <summary>
	/// Any other GridChild value does nothing, and the second EnableItem argument is always true
	/// here.
	/// </summary>
	public void EnableScrollItem(GridChild childName, bool enable) {
		if (childName == GridChild.TELEPORT) {
			_teleportScrollItem.EnableItem(enable, true);
		} else if (childName == GridChild.PARTNER_OPP) {
			_partnerOppositeScrollItem.EnableItem(enable, true);
		} else if (childName == GridChild.PARTNER_SAME) {
			_partnerSameScrollItem.EnableItem(enable, true);
		}
	}
}
