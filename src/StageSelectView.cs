/*
 * The menu view finds its parts by child path and hands their clicks to whatever the owning state
 * has put in the onClick* delegates. After the state has filled the lists it calls three helpers:
 * AddListener hooks each stage item's button to onClickPlay, AddScrollListener points each
 * button's drag at the scroll view of its own list, and RepositionEllipse lays out the page dots
 * for the list on screen. Clicks reach a delegate only if a state has set it; one left null makes
 * its button do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The menu: the chapter list, the stage lists of each chapter, settings, the back panel and the
/// page dots. Forwards its buttons' clicks to the onClick* delegates.
/// </summary>
public class StageSelectView : BasicView {

	private const string STAGE_SELECT_PANEL = "Prefabs/GUI/StageSelectPanel";

	private const string MENU_PANEL = "MenuPanel";
	private const string IMG_LOGO = "ImgLogo";
	private const string BTN_MULTIPLAYER = "BtnMultiplayer";
	private const string BTN_SETTINGS = "BtnSettings";
	private const string BTN_SFX = "BtnSFX";
	private const string BTN_BGM = "BtnBgm";
	private const string BTN_DATA = "BtnData";
	// Each list: the view, its child 0 the scroll view (UIPanel, UIScrollView), the grid of pages in that.
	private const string SCROLL_VIEW_PANEL = "ScrollViewPanel";
	private const string UI_GRID = "ScrollViewPanel/ScrollView/UIGrid";
	private const string QUOTES_VIEW = "QuotesView";
	private const string QUOTES_GRID = "QuotesView/ScrollView/QuotesGrid";
	private const string RIDDLE_VIEW = "RiddleView";
	private const string RIDDLE_GRID = "RiddleView/ScrollView/RiddleGrid";
	private const string RANDOM_VIEW = "RandomView";
	private const string RANDOM_GRID = "RandomView/ScrollView/RandomGrid";
	private const string MY_PUZZLE_GRID = "MyPuzzleGrid";
	private const string BACK_PANEL = "BackPanel";
	private const string BTN_BACK = "BackPanel/Panel/BtnBack";
	private const string IMG_ELLIPSE = "ImgEllipse";
	private const string FIND_BUTTON = "FindButton";

	/// <summary>
	/// Distance between neighbouring page dot centres in the ImgEllipse's local units.
	/// </summary>
	private const float ELLIPSE_SPACE = 30f;

	public UIEventListener.VoidDelegate onClickBack;
	public UIEventListener.VoidDelegate onClickChapter;
	public UIEventListener.VoidDelegate onClickData;
	public UIEventListener.VoidDelegate onClickFind;
	public UIEventListener.VoidDelegate onClickLoadStage;
	public UIEventListener.VoidDelegate onClickMultiplayer;
	public UIEventListener.VoidDelegate onClickSFX;
	public UIEventListener.VoidDelegate onClickPlay;
	public UIEventListener.VoidDelegate onClickSettings;
	public UIEventListener.VoidDelegate onClickBGM;

	public List<GameObject> ItemList = new List<GameObject>();
	/// <summary>
	/// The page dots, one a page of the list on screen (those past its pages hidden).
	/// </summary>
	public List<GameObject> EllipseList = new List<GameObject>();

	public static StageSelectView Create() {
		return Create<StageSelectView>(STAGE_SELECT_PANEL);
	}

	/// <summary>
	/// All chapter buttons share one handler, so the state tells them apart by the GameObject it is
	/// passed. The wiring happens here, before any state sets the delegates; that works because
	/// each handler reads its delegate only when the click arrives.
	/// </summary>
	void Awake() {
		// Chapter buttons are named "0" to "4".
		foreach (Transform chapter in UIGrid.transform) {
			UIEventListener.Get(chapter.gameObject).onClick += OnClickChapter;
		}
		// Multiplayer and back are found by path here, while the others use the Children
		// properties; both go through GetChild.
		UIEventListener.Get(GetChild(BTN_MULTIPLAYER)).onClick += OnClickMultiplayer;
		UIEventListener.Get(GetChild(BTN_BACK)).onClick += OnClickBack;
		UIEventListener.Get(BtnSettings).onClick += OnClickSettings;
		UIEventListener.Get(BtnSFX).onClick += OnClickSFX;
		UIEventListener.Get(BtnBgm).onClick += OnClickBGM;
		UIEventListener.Get(BtnData).onClick += OnClickData;
		UIEventListener.Get(FindButton).onClick += OnClickFind;
	}

	#region Private methods

	/// <summary>
	/// The null check means a click that comes before the state has subscribed is dropped instead
	/// of throwing.
	/// </summary>
	private void OnClickChapter(GameObject go) {
		if (onClickChapter != null) {
			onClickChapter(go);
		}
	}

	private void OnClickMultiplayer(GameObject go) {
		if (onClickMultiplayer != null) {
			onClickMultiplayer(go);
		}
	}

	private void OnClickBack(GameObject go) {
		if (onClickBack != null) {
			onClickBack(go);
		}
	}

	private void OnClickSettings(GameObject go) {
		if (onClickSettings != null) {
			onClickSettings(go);
		}
	}

	private void OnClickSFX(GameObject go) {
		if (onClickSFX != null) {
			onClickSFX(go);
		}
	}

	private void OnClickBGM(GameObject go) {
		if (onClickBGM != null) {
			onClickBGM(go);
		}
	}

	private void OnClickData(GameObject go) {
		if (onClickData != null) {
			onClickData(go);
		}
	}

	private void OnClickFind(GameObject go) {
		if (onClickFind != null) {
			onClickFind(go);
		}
	}

	/// <summary>
	/// Unlike the other handlers this one is not wired in Awake; stage buttons only reach it
	/// through AddListener, because the lists' items exist only once the state has built them.
	/// </summary>
	private void OnClickPlay(GameObject go) {
		if (onClickPlay != null) {
			onClickPlay(go);
		}
	}

	#endregion

	#region Lists

	/// <summary>
	/// Wires the button of each stage item on the grid's pages to onClickPlay (once, however often
	/// it is called).
	/// </summary>
	public void AddListener(Transform grid, int pages, int mode) {
		// Walks two levels, grid to pages to items; children without a StageItemController are
		// skipped.
		foreach (Transform page in grid) {
			foreach (Transform item in page) {
				StageItemController stageItem = item.GetComponent<StageItemController>();
				if (stageItem != null) {
					UIEventListener listener = UIEventListener.Get(stageItem.button);
					// Removing first keeps exactly one subscription. Taking away a delegate that
					// was never added does nothing, so calling AddListener again after items are
					// added does not make old buttons fire twice.
					listener.onClick -= OnClickPlay;
					listener.onClick += OnClickPlay;
				}
			}
		}
	}

	/// <summary>
	/// A drag on any button of a list scrolls that list.
	/// </summary>
	public void AddScrollListener() {
		foreach (GameObject list in new GameObject[] { ScrollViewPanel, QuotesView, RiddleView, RandomView }) {
			// Every list must have a UIScrollView on child 0, or this line throws before any drag
			// is set.
			UIScrollView scrollView = list.transform.GetChild(0).GetComponent<UIScrollView>();
			// Passing true includes inactive children, so buttons on pages that are hidden now
			// still scroll their list once shown.
			foreach (UIDragScrollView drag in list.GetComponentsInChildren<UIDragScrollView>(true)) {
				drag.scrollView = scrollView;
			}
		}
	}

	/// <summary>
	/// Shows the first count page dots, centred, and hides the rest; every dot stays in the EllipseList.
	/// </summary>
	public void RepositionEllipse(int count) {
		// The list is rebuilt in ImgEllipse's child order, so index i matches page i.
		EllipseList.Clear();
		for (int i = 0; i < ImgEllipse.transform.childCount; i++) {
			GameObject dot = ImgEllipse.transform.GetChild(i).gameObject;
			dot.SetActive(i < count);
			// Offsets are centred on 0: count 3 gives -30, 0, 30; count 4 gives -45, -15, 15, 45.
			// The hidden dots past count keep stepping right from there.
			dot.transform.localPosition = new Vector3((i - (count - 1) / 2f) * ELLIPSE_SPACE, 0f, 0f);
			EllipseList.Add(dot);
		}
	}

	#endregion

	#region Children

	/// <summary>
	/// Each of these properties calls GetChild on every read; none keeps the result in a field.
	/// </summary>
	public GameObject MenuPanel { get { return GetChild(MENU_PANEL); } }
	public GameObject ImgLogo { get { return GetChild(IMG_LOGO); } }
	public GameObject BtnSettings { get { return GetChild(BTN_SETTINGS); } }
	public GameObject BtnSFX { get { return GetChild(BTN_SFX); } }
	public GameObject BtnBgm { get { return GetChild(BTN_BGM); } }
	public GameObject BtnData { get { return GetChild(BTN_DATA); } }
	public GameObject ScrollViewPanel { get { return GetChild(SCROLL_VIEW_PANEL); } }
	public GameObject UIGrid { get { return GetChild(UI_GRID); } }
	public GameObject QuotesView { get { return GetChild(QUOTES_VIEW); } }
	public GameObject QuotesGrid { get { return GetChild(QUOTES_GRID); } }
	public GameObject RiddleView { get { return GetChild(RIDDLE_VIEW); } }
	public GameObject RiddleGrid { get { return GetChild(RIDDLE_GRID); } }
	public GameObject RandomView { get { return GetChild(RANDOM_VIEW); } }
	public GameObject RandomGrid { get { return GetChild(RANDOM_GRID); } }
	public GameObject MyPuzzleGrid { get { return GetChild(MY_PUZZLE_GRID); } }
	public GameObject BackPanel { get { return GetChild(BACK_PANEL); } }
	public GameObject ImgEllipse { get { return GetChild(IMG_ELLIPSE); } }
	public GameObject FindButton { get { return GetChild(FIND_BUTTON); } }

	#endregion
}
