/*
 * Builds the preview panel from a prefab and exposes its parts to PuzzlePreviewState. Awake hooks
 * NGUI clicks on the Back, Edit, Delete, Reset and Next buttons to private forwarders, which raise
 * the public delegates only when something is subscribed. Child objects are looked up by path on
 * first use and cached. The grid methods load the saved puzzle for CreatePuzzleManager's current
 * row and preview index into the board's GridMaker.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzlePreviewView : BasicView
{
	private const string PUZZLE_PREVIEW_PANEL = "Prefabs/GUI/PuzzlePreviewPanel";

	// names
	private const string BTN_BACK = "BottomAnchor/BtnBack";
	private const string LBL_TITLE = "TopAnchor/Title";
	private const string BOARD = "CenterAnchor/Stage/Board";
	private const string DOTS = "CenterAnchor/Stage/Dots";
	private const string STAGE = "CenterAnchor/Stage";
	private const string BTN_EDIT = "BottomAnchor/BtnEdit"; 
	private const string BTN_DELETE = "BottomAnchor/BtnDelete";
	private const string BTN_RESET = "BottomAnchor/BtnReset";

	private const string LBL_RESULT = "CenterAnchor/EndScreen/LblResult";
	private const string IMG_STORYBG = "CenterAnchor/EndScreen/StoryBG";
	private const string IMG_OVERLAY = "CenterAnchor/EndScreen/BlackOverlay";
	private const string BTN_NEXT = "CenterAnchor/EndScreen/BtnNext";
	/// <summary>
	/// Base path; Stars appends 1 through 6 to reach Star1 to Star6.
	/// </summary>
	private const string SP_STARS = "CenterAnchor/EndScreen/StoryBG/Stars/Star";

	//events
	public UIEventListener.VoidDelegate onClickBack;
	public UIEventListener.VoidDelegate onClickEdit;
	public UIEventListener.VoidDelegate onClickDelete;
	public UIEventListener.VoidDelegate onClickReset;
	public UIEventListener.VoidDelegate onClickNext;

	private GameObject _btnNext;
	private GameObject _storyBG;
	private GameObject _imgOverlay;
	private GameObject _dot;
	private UILabel _lblResult;

	public List<GameObject> starList = new List<GameObject>();

	public PuzzlePreviewView() {}

	public static PuzzlePreviewView Create()
	{
		return Create<PuzzlePreviewView>(PUZZLE_PREVIEW_PANEL);
	}

	void Awake()
	{
		UIEventListener.Get(GetChild(BTN_BACK)).onClick += OnClickBack;
		UIEventListener.Get(GetChild(BTN_EDIT)).onClick += OnClickEdit;
		UIEventListener.Get(GetChild(BTN_DELETE)).onClick += OnClickDelete;
		UIEventListener.Get(GetChild(BTN_RESET)).onClick += OnClickReset;
		// Next is reached through BtnNext, so its cached reference is filled during Awake.
		UIEventListener.Get(BtnNext).onClick += OnClickNext;
	}

	void OnClickBack(GameObject go)
	{
		if(onClickBack != null)
		{
			onClickBack(go);
		}
	}

	void OnClickEdit(GameObject go)
	{
		if(onClickEdit != null)
		{
			onClickEdit(go);
		}
	}

	void OnClickDelete(GameObject go)
	{
		if(onClickDelete != null)
		{
			onClickDelete(go);
		}
	}
	
	void OnClickNext(GameObject go)
	{
		if(onClickNext != null)
		{
			onClickNext(go);
		}
	}

	void OnClickReset(GameObject go)
	{
		if(onClickReset != null)
		{
			onClickReset(go);
		}
	}

	public void UpdateTitle()
	{
		int puzzleIndex = CreatePuzzleManager.instance.puzzleToPreviewIndex;

		// The title shows the zero-based index plus one, e.g. index 0 reads "Puzzle 1".
		GetChild(LBL_TITLE).GetComponent<UILabel>().text = "Puzzle " + (puzzleIndex + 1);
	}

	public void CreateGrid()
	{
		// Clearing first keeps pins from an earlier puzzle off the board.
		ResetGrid();

		int puzzleIndex = CreatePuzzleManager.instance.puzzleToPreviewIndex;
		int selectedRow = CreatePuzzleManager.instance.selectedRow;
		Dictionary<string, object> jsonDict = (Dictionary <string, object>)SavedDataManager.SavedPuzzleWithIndex(puzzleIndex, selectedRow);
		GetChild(BOARD).GetComponent<GridMaker>().InitGridMaker(jsonDict);

		// The stage is off while UpdateUI refreshes dots and grid, then switched back on;
		// AddMissingComponent attaches UpdateUI only on the first call.
		GetChild(STAGE).SetActive(false);
		GameObject stage = GetChild(STAGE);
		UpdateUI uStage = NGUITools.AddMissingComponent<UpdateUI>(stage);
		uStage.UpdateDotUI();
		uStage.UpdateGrid();
		GetChild(STAGE).SetActive(true);

		GetChild(BOARD).GetComponent<GridMaker>().AnimatePins(true);
	}

	private void Animate()
	{
		GetChild(STAGE).SetActive(true);
		GetChild(BOARD).GetComponent<GridMaker>().AnimatePins(true);	
	}

	public void ResetGrid()
	{
		GetChild(BOARD).GetComponent<GridMaker>().ResetGrid();
	}

	public GameObject BtnNext
	{
		get
		{
			// Like the other cached getters, it searches the hierarchy only while its field is
			// null.
			if(_btnNext == null)
			{
				_btnNext = GetChild(BTN_NEXT);
			}
			
			return _btnNext;
		}
	}

	public GameObject StoryBG
	{
		get
		{
			if(_storyBG == null)
			{
				_storyBG = GetChild(IMG_STORYBG);
			}
			
			return _storyBG;
		}
	}

	public GameObject ImgOverlay
	{
		get
		{
			if(_imgOverlay == null)
			{
				_imgOverlay = GetChild(IMG_OVERLAY);
			}
			
			return _imgOverlay;
		}
	}
	
	public GameObject Dot
	{
		get
		{
			if(_dot == null)
			{
				_dot = GetChild(DOTS);
			}
			
			return _dot;
		}
	}

	public List<GameObject> Stars
	{
		get
		{
			// Filled only while empty, so the six lookups happen once; every call returns the same
			// list instance, which PuzzlePreviewState copies.
			if(starList.Count == 0)
			{
				for(int i = 1; i <= 6; i++)
				{
					starList.Add(GetChild(SP_STARS + i.ToString()));
				}
			}
			
			return starList;
		}
	}

	public UILabel LblResult
	{
		get
		{
			if(_lblResult == null)
			{
				_lblResult = GetChild(LBL_RESULT).GetComponent<UILabel>();
			}
			
			return _lblResult;
		}
	}

	public void AnimateGrid(bool activate)
	{
		if(activate)
		{
			GetChild(STAGE).SetActive(true);
		}
		else
		{
			// Closing first undoes all moves on this board before the pins animate out.
			GameManager.instance.UndoAllMoves(GetChild(BOARD).GetComponent<GridMaker>());
		}

		GetChild(BOARD).GetComponent<GridMaker>().AnimatePins(activate);
	}
}
