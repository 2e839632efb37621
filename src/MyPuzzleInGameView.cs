/*
 * Drives the in-game panel for playing a saved or received puzzle. It loads its prefab, caches
 * lookups of its child widgets, passes button clicks on to public delegates and builds the board.
 * Awake wires the four buttons to private handlers, and each handler calls the matching public
 * delegate only when one is assigned, so owners subscribe by setting those fields. CreateGrid
 * picks puzzle data by the current game mode, hands it to the board's GridMaker and leaves the
 * stage hidden. AnimateGrid(true) then shows the stage and animates the pins, while
 * AnimateGrid(false) undoes all moves before animating.
 */
using UnityEngine;
using System.Collections.Generic;

/** 두번째 He + 사용자 퍼즐 플레이*/
public class MyPuzzleInGameView : BasicView
{
	/// <summary>
	/// Prefab path that Create passes to the generic base Create&lt;T&gt;.
	/// </summary>
	private const string MY_PUZZLE_INGAME_PANEL = "Prefabs/GUI/MyPuzzleInGamePanel";

	// header
	private const string BTN_BACK = "TopAnchor/BtnBack";
	private const string BTN_UNDO = "TopAnchor/BtnUndo";

    private const string BTN_SHARE = "CenterAnchor/EndScreen/Popup/BtnFBShare";
    private const string BTN_NEXT = "CenterAnchor/EndScreen/Popup/BtnNext";

	private const string LBL_STAGE = "TopAnchor/LblLevelNumber";
    private const string OVERLAY_BOTTOM = "BottomAnchor/Overlay";
    private const string OVERLAY_TOP = "TopAnchor/Overlay";
    private const string BOARD = "CenterAnchor/Stage/Board";
	private const string STAGE = "CenterAnchor/Stage";
	private const string DOT = "CenterAnchor/Stage/Dots";

    private const string LBL_RESULT = "CenterAnchor/EndScreen/LblResult";
    private const string IMG_STORYBG = "CenterAnchor/EndScreen/Popup";
    private const string IMG_OVERLAY = "CenterAnchor/EndScreen/BlackOverlay";
    /// <summary>
    /// Prefix for the star children; Stars appends 1 through 6 to it, giving Star1 to Star6.
    /// </summary>
    private const string SP_STARS = "CenterAnchor/EndScreen/Popup/Stars/Star";
  
	// callback functions, this part of code is just variables to subscribe method!
    public UIEventListener.VoidDelegate onClickBack = null;
    public UIEventListener.VoidDelegate onClickUndo = null;
    public UIEventListener.VoidDelegate onClickShare = null;
    public UIEventListener.VoidDelegate onClickNext = null;

    #region Buttons

    private GameObject _btnUndo;
    private GameObject _btnBack;
    private GameObject _btnFBShare;
    private GameObject _btnNext;
    #endregion
    private Dot _dots;
    private UILabel _lblStage;
    private GameObject _overlayBottom;
    private GameObject _overlayTop;

    #region StoryBG
    /// <summary>
    /// This list is public, so callers may fill or clear it; Stars only does its lookups while the
    /// list is empty.
    /// </summary>
    public List<GameObject> starList = new List<GameObject>();
    private GameObject _storyBG;
    private GameObject _imgOverlay;
    #endregion

    public static MyPuzzleInGameView Create()
    {
        return Create<MyPuzzleInGameView>(MY_PUZZLE_INGAME_PANEL);
    }
    private void Awake()
    {
        // Each getter used here fetches and caches its button, so all four buttons are looked up
        // when the view wakes.
        UIEventListener.Get(BtnBack).onClick     += OnClickBack;
        UIEventListener.Get(BtnUndo).onClick     += OnClickUndo;
        UIEventListener.Get(BtnFBShare).onClick += OnClickShare;
        UIEventListener.Get(BtnNext).onClick += OnClickNext;
    }

    #region Buttons

    /// <summary>
    /// Each getter below stores its first non-null lookup in a field; a lookup that returns null is
    /// tried again on the next access.
    /// </summary>
    public GameObject BtnUndo
    {get{
            if (_btnUndo == null)
                _btnUndo = GetChild(BTN_UNDO);
            return _btnUndo;
        }}
    public GameObject BtnBack
    {get{
            if (_btnBack == null)
                _btnBack = GetChild(BTN_BACK);
            return _btnBack;
        }}
    public GameObject BtnFBShare
    {get{
            if (_btnFBShare == null)
                _btnFBShare = GetChild(BTN_SHARE);
            return _btnFBShare;
        }}
    public GameObject BtnNext
    {get{
            if (_btnNext == null)
                _btnNext = GetChild(BTN_NEXT);
            return _btnNext;
        }}

    #endregion

    public Dot dots
    {get{
            if (_dots == null)
                _dots = GetChild(DOT).GetComponent<Dot>();
            return _dots;
        }}
	public UILabel LblStage
	{get{
			if (_lblStage == null)
	            _lblStage = GetChild(LBL_STAGE).GetComponent<UILabel>();
	        return _lblStage;
		}}
    public GameObject OverlayBottom
    {
        get{
            if (_overlayBottom == null)
                _overlayBottom = GetChild(OVERLAY_BOTTOM);

            return _overlayBottom;
        }
    }

    public GameObject OverlayTop
    {
        get
        {
            if (_overlayTop == null)
                _overlayTop = GetChild(OVERLAY_TOP);

            return _overlayTop;
        }
    }

    #region Story BG
    public GameObject StoryBG
    {
        get
        {
            if (_storyBG == null)
                _storyBG = GetChild(IMG_STORYBG);

            return _storyBG;
        }
    }
    public GameObject ImgOverlay
    {
        get
        {
            if (_imgOverlay == null)
                _imgOverlay = GetChild(IMG_OVERLAY);

            return _imgOverlay;
        }
    }
    public List<GameObject> Stars
    {
        get
        {
            // Fills the list once, appending six lookups in order, so index 0 is Star1 and index 5
            // is Star6; if the list already holds anything, nothing is looked up.
            if (starList.Count == 0)
            {
                for (var i = 1; i <= 6; i++)
                    starList.Add(GetChild(SP_STARS + i.ToString()));
            }
            return starList;
        }
    }
    #endregion

    ///////////////////////////////// Callback methods /////////////////////////////////
    private void OnClickBack(GameObject go) 
	{
		if (onClickBack != null)
			onClickBack(go);
	}

    private void OnClickUndo(GameObject go) 
	{
		if (onClickUndo != null)
			onClickUndo(go);
	}
    private void OnClickShare(GameObject go)
    {
        if (onClickShare != null)
            onClickShare(go);
    }
    private void OnClickNext(GameObject go)
    {
        if (onClickNext != null)
            onClickNext(go);
    }
    public void CreateGrid(int index)
    {
        // Clears the previous board before new data is loaded into it.
        ResetGrid();
        
        // Game modes other than MY_PUZZLE and RANDOM leave data null, and InitGridMaker receives
        // that null.
        Dictionary<string, object> data = null;
        if(GameManager.instance.gameMode == GameMode.MY_PUZZLE){
            data = (Dictionary<string, object>)SavedDataManager.SavedPuzzleWithIndex(index, 0);
            //데이터 추출하기
        }else if(GameManager.instance.gameMode == GameMode.RANDOM){
            data = (Dictionary<string, object>)SavedDataManager.ReceivedPuzzleWithIndex(index);
            //라운드 리시브
        }
       
        GetChild(BOARD).GetComponent<GridMaker>().InitGridMaker(data);
        // The stage stays hidden once it is built; only AnimateGrid(true) shows it again.
        GetChild(STAGE).SetActive(false); //0728, 퍼즐 애니메이션때문에 추가함
        GameObject obj = GetChild(STAGE);
        // Stage keeps the one UpdateUI it was given for an earlier puzzle.
        UpdateUI updateUI = NGUITools.AddMissingComponent<UpdateUI>(obj);
        // Both updates run after InitGridMaker has loaded the new data, dots first and then the
        // grid.
        updateUI.UpdateDotUI();
        updateUI.UpdateGrid();
    }
    public void AnimateGrid(bool activate = true)
    {
        if (activate){
            GetChild(STAGE).SetActive(true);

        }else{
            // In the hiding path, every move is undone first, and the stage itself is not
            // deactivated here.
            GameManager.instance.UndoAllMoves(null);
        }
        // Both branches pass the same flag on to the pins.
        GetChild(BOARD).GetComponent<GridMaker>().AnimatePins(activate);
    }
    public void ResetGrid()
    {
        GetChild(BOARD).GetComponent<GridMaker>().ResetGrid();
    }
}
