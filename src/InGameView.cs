/*
 * Gives the game screen's controller typed access to the parts of the in-game GUI prefab and
 * forwards its button clicks. Create hands the IN_GAME_PANEL resource path to BasicView's generic
 * Create. Each property then looks up its child by a hierarchy path constant and caches the result
 * in a private field, so later reads skip the lookup. Awake subscribes NGUI click listeners on the
 * buttons, the tap collider and the murder notes to private handlers. Each handler calls the
 * matching public delegate only when one has been assigned. The popup and star lists are filled on
 * first read while they are empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The child paths below are relative to this view's root and start with the name of a top-level
/// anchor node. If a node is renamed or moved in the prefab, the matching getter no longer finds
/// it.
/// </summary>
public class InGameView : BasicView {
	/// <summary>
	/// Resource path of the prefab that Create passes on; unlike the other constants, it is not a
	/// child path.
	/// </summary>
	private const string IN_GAME_PANEL = "Prefabs/GUI/GamePanel";

	private const string TOP_PANEL = "TopAnchor/TopPanel";

	private const string BTN_MENU = "TopLeftAnchor/BtnMenu";

	private const string BTN_UNDO = "TopRightAnchor/BtnUndo";

	private const string LBL_STAGE = "TopAnchor/TopPanel/LblLevelNumber";

	private const string OVERLAY_TOP = "TopAnchor/TopPanel/Overlay";

	private const string LBL_SUSPECTS = "BottomAnchor/Panel/Holder/LblSuspects";

	private const string LBL_START = "BottomAnchor/TapCollider/LblTapToStart";

	private const string LBL_UNCOVER = "BottomAnchor/Panel/Holder/LblUncover";

	/// <summary>
	/// Parent of LBL_START. Awake listens for clicks on this node itself, so the tap-to-start label
	/// and its collider live on one branch.
	/// </summary>
	private const string COL_TAP = "BottomAnchor/TapCollider";

	private const string SUSPECT_PANEL = "BottomAnchor/Panel/Holder/Suspects";

	private const string OVERLAY_BOTTOM = "BottomAnchor/Panel/Overlay";

	private const string PANEL_NEWS = "BottomAnchor/Panel/Holder/LblTitle";

	//END SCREEN
	private const string RIDDLE_POP = "CenterAnchor/EndScreen/StoryBG/Panel/RiddlePopup";

	private const string LBL_RIDDLE = "CenterAnchor/EndScreen/StoryBG/Panel/RiddlePopup/LblRiddle";

	/// <summary>
	/// Has no trailing index: Stars appends 1 to 6, so the third entry is looked up as
	/// ".../Stars/Star3".
	/// </summary>
	private const string SP_STARS = "CenterAnchor/EndScreen/StoryBG/Panel/RiddlePopup/Stars/Star";

	private const string LBL_MURDERER = "CenterAnchor/EndScreen/StoryBG/LblSuspect";

	private const string STAMP = "CenterAnchor/EndScreen/Stamp";

	private const string LBL_MOVES_COUNT = "TopAnchor/LblMoves/LblMovesCount";

	private const string LBL_MOVES = "TopAnchor/LblMoves";

	private const string PANEL_INTRO = "CenterAnchor/Intro";

	private const string LBL_INTRO = "CenterAnchor/Intro/IntroText";

	private const string BTN_NEXT_INTRO = "CenterAnchor/Intro/BtnNextIntro";

	private const string LBL_RESULT = "CenterAnchor/EndScreen/LblResult";

	private const string LBL_SUSPECT = "CenterAnchor/EndScreen/StoryBG/Panel/JudgePopUp/LblSuspect";

	private const string LBL_CURR_MOVE = "CenterAnchor/EndScreen/StoryBG/Moves/LblCurrentMove";

	private const string LBL_BEST_MOVE = "CenterAnchor/EndScreen/StoryBG/Best/LblBestMove";

	/// <summary>
	/// The space in "Chat Area" is part of the node name and must match the prefab exactly.
	/// </summary>
	private const string LBL_NOTES = "BottomAnchor/Panel/Holder/Notes/Chat Area/Label";

	private const string SP_MURDER_NOTES = "CenterAnchor/EndScreen/StoryBG/MurderNotes";

	private const string OBJ_NOTES = "BottomAnchor/Panel/Holder/Notes";

	private const string LBL_FINISH = "CenterAnchor/EndScreen/LblFinished";

	private const string SP_STORYBG = "CenterAnchor/EndScreen/StoryBG";

	private const string IMG_OVERLAY = "CenterAnchor/EndScreen/BlackOverlay";

	private const string BTN_NEXT = "CenterAnchor/EndScreen/StoryBG/Panel/BtnNext";

	private const string BTN_FB_SHARE = "CenterAnchor/EndScreen/StoryBG/Panel/BtnFBShare";

	private const string BTN_RESTART = "CenterAnchor/EndScreen/StoryBG/Panel/BtnRestart";

	private const string BTN_SKIP = "CenterAnchor/EndScreen/StoryBG/Panel/BtnSkip";

	private const string BTN_SOLVE = "BottomAnchor/Panel/BtnSolve";

	/// <summary>
	/// The bottom panel, the parent of HOLDER, BTN_SOLVE and OVERLAY_BOTTOM.
	/// </summary>
	private const string PANEL_BOTTOM = "BottomAnchor/Panel";

	private const string SP_MOVES = "CenterAnchor/EndScreen/StoryBG/Moves";

	private const string SP_BEST = "CenterAnchor/EndScreen/StoryBG/Best";

	private const string SP_JUDGE_POP = "CenterAnchor/EndScreen/StoryBG/Panel/JudgePopUp";

	private const string SP_MURDERER = "CenterAnchor/EndScreen/StoryBG/Panel/JudgePopUp/PanelMurderer/SpriteMurderer";

	private const string SP_PRISON = "CenterAnchor/EndScreen/StoryBG/Panel/JudgePopUp/PanelMurderer/SpritePrison";

	private const string SP_NOTGUILTY = "CenterAnchor/EndScreen/StoryBG/Panel/JudgePopUp/PanelMurderer/NotGuilty";

	private const string LBL_SNAME = "CenterAnchor/EndScreen/StoryBG/Panel/JudgePopUp/LblSuspectName";

	private const string SP_ARROW = "BottomAnchor/Panel/Holder/Arrow";

	/// <summary>
	/// Parent of the suspects, notes, arrow and the labels inside the bottom panel; the Holder
	/// getter exposes it.
	/// </summary>
	private const string HOLDER = "BottomAnchor/Panel/Holder";

	//INGAME STAGE
	private const string STAGE_PANEL = "CenterAnchor/Stages";

	//CLUE WINDOW
	private const string CLUE_PANEL = "CenterAnchor/Clue/ChatWindow";

	/// <summary>
	/// Input label of the clue chat window. LBL_INPUT_NOTE is a different input under the notes
	/// branch, even though the last path segment is the same.
	/// </summary>
	private const string LBL_INPUT_TEXT = "CenterAnchor/Clue/ChatWindow/ChatInput/LblInputText";

	private const string LBL_ALL_TEXT = "CenterAnchor/Clue/ChatWindow/ChatArea/LblAllText";

	private const string LBL_NOTE_TEXT = "BottomAnchor/Panel/Holder/Notes/LblNoteText";

	private const string LBL_INPUT_NOTE = "BottomAnchor/Panel/Holder/Notes/ChatWindow/ChatInput/LblInputText";

	private const string SP_CHAT_WINDOW = "BottomAnchor/Panel/Holder/Notes/ChatWindow";

	private const string LBL_CLUE = "CenterAnchor/ClueText";

	//POPUPS
	private const string POPUPS = "CenterAnchor/popup/popup";

	private const string PANEL_POPUP = "CenterAnchor/popup";

	//BTN EVENTS
	public UIEventListener.VoidDelegate onClickMenu;

	public UIEventListener.VoidDelegate onClickNext;

	public UIEventListener.VoidDelegate onClickShare;

	public UIEventListener.VoidDelegate onClickUndo;

	public UIEventListener.VoidDelegate onClickSkip;

	public UIEventListener.VoidDelegate onClickSolve;

	public UIEventListener.VoidDelegate onClickBack;

	public UIEventListener.VoidDelegate onClickNextIntro;

	public UIEventListener.VoidDelegate onClickNotes;

	public UIEventListener.VoidDelegate onClickJudge;

	public UIEventListener.VoidDelegate onClickRestart;

	public UIEventListener.VoidDelegate onClickTapCollider;

	public GameObject currMode;

	/// <summary>
	/// Starts as an empty list rather than null, because the popupTop getter decides whether to
	/// fill it by checking Count.
	/// </summary>
	private List<GameObject> _popupTop = new List<GameObject>();

	private List<GameObject> _popupBottom = new List<GameObject>();

	/// <summary>
	/// Public, so anything added here before the first Stars read stops Stars from filling itself
	/// with the six star nodes.
	/// </summary>
	public List<GameObject> starList = new List<GameObject>();

	/// <summary>
	/// Backing fields for the lazy getters below. Each stays null until its getter first runs. A
	/// destroyed Unity object also compares equal to null under UnityEngine.Object's == operator,
	/// so the getter then looks it up again.
	/// </summary>
	private UILabel _lblStart;

	private UILabel _lblSuspects;

	private UILabel _lblUncover;

	private UILabel _lblInputNote;

	private UILabel _lblNoteText;

	private UILabel _lblInputText;

	private UILabel _lblAllText;

	private UILabel _lblSName;

	private UILabel _lblClue;

	private UILabel _lblMovesCount;

	private GameObject _lblMoves;

	private UILabel _lblRiddle;

	private UILabel _lblIntro;

	private UILabel _lblStage;

	private UILabel _lblResult;

	private UILabel _lblSuspect;

	private UILabel _lblCurrMove;

	private UILabel _lblBestMove;

	private UILabel _lblNotes;

	private UILabel _lblFinished;

	private UILabel _lblMurderer;

	private GameObject _btnUndo;

	private GameObject _btnMenu;

	private GameObject _btnFb;

	private GameObject _btnNext;

	private GameObject _btnSkip;

	private GameObject _btnSolve;

	private GameObject _btnNextIntro;

	private GameObject _panelNews;

	private GameObject _suspectPanel;

	private GameObject _holder;

	private UIPanel _panelClue;

	private UIPanel _panelpopup;

	private GameObject _panelIntro;

	private GameObject _topPanel;

	private GameObject _stamp;

	private UISprite _chatWindow;

	private UISprite _spMurderer;

	private GameObject _spPrison;

	private GameObject _notGuilty;

	private GameObject _storyBG;

	private GameObject _imgOverlay;

	private GameObject _spMoves;

	private GameObject _tapCollider;

	private GameObject _spBest;

	private GameObject _overlayBottom;

	private GameObject _overlayTop;

	private GameObject _judgePopObj;

	private GameObject _riddlePopObj;

	private GameObject _arrow;

	private GameObject _murderNotes;

	private GameObject _notes;

	private GameObject _btnRestart;

	private GameObject _panelBottom;

	/// <summary>
	/// Factory for this view; the whole object comes from the IN_GAME_PANEL prefab through
	/// BasicView's generic Create.
	/// </summary>
	public static InGameView Create() {
		return Create<InGameView>(IN_GAME_PANEL);
	}

	/// <summary>
	/// Unity calls this when the component wakes, and each line adds one subscription per listener
	/// with +=. The menu, share, restart, tap and notes entries go through the caching getters, so
	/// those fields are filled here already.
	/// </summary>
	private void Awake() {
		UIEventListener.Get(BtnMenu).onClick += OnClickMenu;
		UIEventListener.Get(GetChild(BTN_UNDO)).onClick += OnClickUndo;
		UIEventListener.Get(GetChild(BTN_NEXT)).onClick += OnClickNext;
		UIEventListener.Get(GetChild(BTN_NEXT_INTRO)).onClick += OnClickNextIntro;
		UIEventListener.Get(GetChild(BTN_SKIP)).onClick += OnClickSkip;
		UIEventListener.Get(GetChild(BTN_SOLVE)).onClick += OnClickSolve;
		UIEventListener.Get(BtnFBShare).onClick += OnClickShare;
		UIEventListener.Get(BtnRestart).onClick += OnClickRestart;
		UIEventListener.Get(TapCollider).onClick += OnClickTapCollider;
		UIEventListener.Get(MurderNotes).onClick += OnClickNotes;
	}

	/// <summary>
	/// Each private handler below follows one pattern: pass the clicked GameObject to the public
	/// delegate of the same name, and skip the call when none is set.
	/// </summary>
	private void OnClickMenu(GameObject go) {
		if (onClickMenu != null) {
			onClickMenu(go);
		}
	}

	private void OnClickNext(GameObject go) {
		if (onClickNext != null) {
			onClickNext(go);
		}
	}

	private void OnClickUndo(GameObject go) {
		if (onClickUndo != null) {
			onClickUndo(go);
		}
	}

	private void OnClickNextIntro(GameObject go) {
		if (onClickNextIntro != null) {
			onClickNextIntro(go);
		}
	}

	private void OnClickShare(GameObject go) {
		if (onClickShare != null) {
			onClickShare(go);
		}
	}

	private void OnClickBack(GameObject go) {
		if (onClickBack != null) {
			onClickBack(go);
		}
	}

	private void OnClickSkip(GameObject go) {
		if (onClickSkip != null) {
			onClickSkip(go);
		}
	}

	private void OnClickSolve(GameObject go) {
		if (onClickSolve != null) {
			onClickSolve(go);
		}
	}

	private void OnClickNotes(GameObject go) {
		if (onClickNotes != null) {
			onClickNotes(go);
		}
	}

	private void OnClickJudge(GameObject go) {
		if (onClickJudge != null) {
			onClickJudge(go);
		}
	}

	private void OnClickRestart(GameObject go) {
		if (onClickRestart != null) {
			onClickRestart(go);
		}
	}

	private void OnClickTapCollider(GameObject go) {
		if (onClickTapCollider != null) {
			onClickTapCollider(go);
		}
	}

	/// <summary>
	/// Returns popup1 through popup6 under "CenterAnchor/popup", in that order; the condition i
	/// &lt; 7 makes the loop run for 1 to 6 inclusive.
	/// </summary>
	public List<GameObject> popupTop {
		get {
			if (_popupTop.Count == 0) {
				for (var i = 1; i < 7; i++) {
					_popupTop.Add(GetChild(POPUPS + i));
				}
			}
			return _popupTop;
		}
		// Setting an empty list makes the next read fill it again, while setting null makes the
		// next read throw on Count.
		set {
			_popupTop = value;
		}
	}

	/// <summary>
	/// Returns popup4, popup5 and popup6, so its three entries are the same objects as the last
	/// three of popupTop.
	/// </summary>
	public List<GameObject> popupBottom {
		get {
			if (_popupBottom.Count == 0) {
				for (var i = 4; i < 7; i++) {
					_popupBottom.Add(GetChild(POPUPS + i));
				}
			}
			return _popupBottom;
		}
		set {
			_popupBottom = value;
		}
	}

	#region IntroPart
	/// <summary>
	/// Caching getter pattern used by every single-object property below: look up the child once
	/// through GetChild, keep it in the backing field, and return the field on later reads.
	/// </summary>
	public UILabel LblStart {
		get {
			if (_lblStart == null) {
				// If the node has no UILabel, GetComponent gives null, the field stays null and
				// the lookup is repeated on every read.
				_lblStart = GetChild(LBL_START).GetComponent<UILabel>();
			}
			return _lblStart;
		}
	}

	public UILabel LblSuspects {
		get {
			if (_lblSuspects == null) {
				_lblSuspects = GetChild(LBL_SUSPECTS).GetComponent<UILabel>();
			}
			return _lblSuspects;
		}
	}

	public UILabel LblUncover {
		get {
			if (_lblUncover == null) {
				_lblUncover = GetChild(LBL_UNCOVER).GetComponent<UILabel>();
			}
			return _lblUncover;
		}
	}

	/// <summary>
	/// Despite sitting in the IntroPart region, this resolves to the input label inside the notes
	/// chat window, not the clue window's input.
	/// </summary>
	public UILabel LblInputNote {
		get {
			if (_lblInputNote == null) {
				_lblInputNote = GetChild(LBL_INPUT_NOTE).GetComponent<UILabel>();
			}
			return _lblInputNote;
		}
	}
	#endregion

	#region CLUE_PART
	public UILabel LblNoteText {
		get {
			if (_lblNoteText == null) {
				_lblNoteText = GetChild(LBL_NOTE_TEXT).GetComponent<UILabel>();
			}
			return _lblNoteText;
		}
	}

	/// <summary>
	/// Input label of the centred clue window; LblAllText sits in the chat area of the same window.
	/// </summary>
	public UILabel LblInputText {
		get {
			if (_lblInputText == null) {
				_lblInputText = GetChild(LBL_INPUT_TEXT).GetComponent<UILabel>();
			}
			return _lblInputText;
		}
	}

	public UILabel LblAllText {
		get {
			if (_lblAllText == null) {
				_lblAllText = GetChild(LBL_ALL_TEXT).GetComponent<UILabel>();
			}
			return _lblAllText;
		}
	}

	public UILabel LblSName {
		get {
			if (_lblSName == null) {
				_lblSName = GetChild(LBL_SNAME).GetComponent<UILabel>();
			}
			return _lblSName;
		}
	}

	public UILabel LblClue {
		get {
			if (_lblClue == null) {
				_lblClue = GetChild(LBL_CLUE).GetComponent<UILabel>();
			}
			return _lblClue;
		}
	}

	public UILabel LblMovesCount {
		get {
			if (_lblMovesCount == null) {
				_lblMovesCount = GetChild(LBL_MOVES_COUNT).GetComponent<UILabel>();
			}
			return _lblMovesCount;
		}
	}

	/// <summary>
	/// Returns the node itself, not a UILabel, so callers can act on the whole moves branch,
	/// including LblMovesCount beneath it.
	/// </summary>
	public GameObject LblMoves {
		get {
			if (_lblMoves == null) {
				_lblMoves = GetChild(LBL_MOVES);
			}
			return _lblMoves;
		}
	}
	#endregion

	#region END_SCREEN_PART
	public UILabel LblRiddle {
		get {
			if (_lblRiddle == null) {
				_lblRiddle = GetChild(LBL_RIDDLE).GetComponent<UILabel>();
			}
			return _lblRiddle;
		}
	}

	public UILabel LblIntro {
		get {
			if (_lblIntro == null) {
				_lblIntro = GetChild(LBL_INTRO).GetComponent<UILabel>();
			}
			return _lblIntro;
		}
	}

	public UILabel LblStage {
		get {
			if (_lblStage == null) {
				_lblStage = GetChild(LBL_STAGE).GetComponent<UILabel>();
			}
			return _lblStage;
		}
	}

	public UILabel LblResult {
		get {
			if (_lblResult == null) {
				_lblResult = GetChild(LBL_RESULT).GetComponent<UILabel>();
			}
			return _lblResult;
		}
	}

	public UILabel LblSuspect {
		get {
			if (_lblSuspect == null) {
				_lblSuspect = GetChild(LBL_SUSPECT).GetComponent<UILabel>();
			}
			return _lblSuspect;
		}
	}

	public UILabel LblCurrMove {
		get {
			if (_lblCurrMove == null) {
				_lblCurrMove = GetChild(LBL_CURR_MOVE).GetComponent<UILabel>();
			}
			return _lblCurrMove;
		}
	}

	public UILabel LblBestMove {
		get {
			if (_lblBestMove == null) {
				_lblBestMove = GetChild(LBL_BEST_MOVE).GetComponent<UILabel>();
			}
			return _lblBestMove;
		}
	}

	public UILabel LblNotes {
		get {
			if (_lblNotes == null) {
				_lblNotes = GetChild(LBL_NOTES).GetComponent<UILabel>();
			}
			return _lblNotes;
		}
	}

	public UILabel LblFinished {
		get {
			if (_lblFinished == null) {
				_lblFinished = GetChild(LBL_FINISH).GetComponent<UILabel>();
			}
			return _lblFinished;
		}
	}

	public UILabel LblMurderer {
		get {
			if (_lblMurderer == null) {
				_lblMurderer = GetChild(LBL_MURDERER).GetComponent<UILabel>();
			}
			return _lblMurderer;
		}
	}

	public GameObject BtnUndo {
		get {
			if (_btnUndo == null) {
				_btnUndo = GetChild(BTN_UNDO);
			}
			return _btnUndo;
		}
	}

	public GameObject BtnMenu {
		get {
			if (_btnMenu == null) {
				_btnMenu = GetChild(BTN_MENU);
			}
			return _btnMenu;
		}
	}

	/// <summary>
	/// The backing field name differs from the property name, but it caches the node at
	/// BTN_FB_SHARE.
	/// </summary>
	public GameObject BtnFBShare {
		get {
			if (_btnFb == null) {
				_btnFb = GetChild(BTN_FB_SHARE);
			}
			return _btnFb;
		}
	}

	public GameObject BtnNext {
		get {
			if (_btnNext == null) {
				_btnNext = GetChild(BTN_NEXT);
			}
			return _btnNext;
		}
	}

	public GameObject BtnSkip {
		get {
			if (_btnSkip == null) {
				_btnSkip = GetChild(BTN_SKIP);
			}
			return _btnSkip;
		}
	}

	public GameObject BtnSolve {
		get {
			if (_btnSolve == null) {
				_btnSolve = GetChild(BTN_SOLVE);
			}
			return _btnSolve;
		}
	}

	public GameObject BtnNextIntro {
		get {
			if (_btnNextIntro == null) {
				_btnNextIntro = GetChild(BTN_NEXT_INTRO);
			}
			return _btnNextIntro;
		}
	}

	public GameObject PanelNews {
		get {
			if (_panelNews == null) {
				_panelNews = GetChild(PANEL_NEWS);
			}
			return _panelNews;
		}
	}

	public GameObject suspectPanel {
		get {
			if (_suspectPanel == null) {
				_suspectPanel = GetChild(SUSPECT_PANEL);
			}
			return _suspectPanel;
		}
	}

	public GameObject Holder {
		get {
			if (_holder == null) {
				_holder = GetChild(HOLDER);
			}
			return _holder;
		}
	}

	/// <summary>
	/// Caches the UIPanel component on the clue chat window rather than its GameObject.
	/// </summary>
	public UIPanel PanelClue {
		get {
			if (_panelClue == null) {
				_panelClue = GetChild(CLUE_PANEL).GetComponent<UIPanel>();
			}
			return _panelClue;
		}
	}

	/// <summary>
	/// UIPanel on the popup container, which is the parent of the numbered popups listed by
	/// popupTop and popupBottom.
	/// </summary>
	public UIPanel PanelPopup {
		get {
			if (_panelpopup == null) {
				_panelpopup = GetChild(PANEL_POPUP).GetComponent<UIPanel>();
			}
			return _panelpopup;
		}
	}

	public GameObject PanelIntro {
		get {
			if (_panelIntro == null) {
				_panelIntro = GetChild(PANEL_INTRO);
			}
			return _panelIntro;
		}
	}

	public GameObject PanelTop {
		get {
			if (_topPanel == null) {
				_topPanel = GetChild(TOP_PANEL);
			}
			return _topPanel;
		}
	}

	public GameObject stamp {
		get {
			if (_stamp == null) {
				_stamp = GetChild(STAMP);
			}
			return _stamp;
		}
	}

	/// <summary>
	/// UISprite on the notes chat window, which is the parent of the LblInputNote node.
	/// </summary>
	public UISprite chatWindow {
		get {
			if (_chatWindow == null) {
				_chatWindow = GetChild(SP_CHAT_WINDOW).GetComponent<UISprite>();
			}
			return _chatWindow;
		}
	}

	public UISprite spMurderer {
		get {
			if (_spMurderer == null) {
				_spMurderer = GetChild(SP_MURDERER).GetComponent<UISprite>();
			}
			return _spMurderer;
		}
	}

	public GameObject spPrison {
		get {
			if (_spPrison == null) {
				_spPrison = GetChild(SP_PRISON);
			}
			return _spPrison;
		}
	}

	public GameObject notGuilty {
		get {
			if (_notGuilty == null) {
				_notGuilty = GetChild(SP_NOTGUILTY);
			}
			return _notGuilty;
		}
	}

	public GameObject StoryBG {
		get {
			if (_storyBG == null) {
				_storyBG = GetChild(SP_STORYBG);
			}
			return _storyBG;
		}
	}

	public GameObject ImgOverlay {
		get {
			if (_imgOverlay == null) {
				_imgOverlay = GetChild(IMG_OVERLAY);
			}
			return _imgOverlay;
		}
	}

	/// <summary>
	/// Caches the moves group on the end screen, which is a different node from LblMoves in the top
	/// anchor.
	/// </summary>
	public GameObject Moves {
		get {
			if (_spMoves == null) {
				_spMoves = GetChild(SP_MOVES);
			}
			return _spMoves;
		}
	}

	public GameObject TapCollider {
		get {
			if (_tapCollider == null) {
				_tapCollider = GetChild(COL_TAP);
			}
			return _tapCollider;
		}
	}

	public GameObject Best {
		get {
			if (_spBest == null) {
				_spBest = GetChild(SP_BEST);
			}
			return _spBest;
		}
	}

	public GameObject OverlayBottom {
		get {
			if (_overlayBottom == null) {
				_overlayBottom = GetChild(OVERLAY_BOTTOM);
			}
			return _overlayBottom;
		}
	}

	public GameObject OverlayTop {
		get {
			if (_overlayTop == null) {
				_overlayTop = GetChild(OVERLAY_TOP);
			}
			return _overlayTop;
		}
	}

	public GameObject JudgePopObject {
		get {
			if (_judgePopObj == null) {
				_judgePopObj = GetChild(SP_JUDGE_POP);
			}
			return _judgePopObj;
		}
	}

	public GameObject RiddlePopObj {
		get {
			if (_riddlePopObj == null) {
				_riddlePopObj = GetChild(RIDDLE_POP);
			}
			return _riddlePopObj;
		}
	}

	public GameObject Arrow {
		get {
			if (_arrow == null) {
				_arrow = GetChild(SP_ARROW);
			}
			return _arrow;
		}
	}

	/// <summary>
	/// Unlike Notes, which is the notes branch in the bottom panel, this node is on the end screen;
	/// Awake routes its clicks to onClickNotes.
	/// </summary>
	public GameObject MurderNotes {
		get {
			if (_murderNotes == null) {
				_murderNotes = GetChild(SP_MURDER_NOTES);
			}
			return _murderNotes;
		}
	}

	public GameObject Notes {
		get {
			if (_notes == null) {
				_notes = GetChild(OBJ_NOTES);
			}
			return _notes;
		}
	}

	public GameObject BtnRestart {
		get {
			if (_btnRestart == null) {
				_btnRestart = GetChild(BTN_RESTART);
			}
			return _btnRestart;
		}
	}

	/// <summary>
	/// Caches the node above Holder, BtnSolve and OverlayBottom, so changes to its active state or
	/// transform reach all three.
	/// </summary>
	public GameObject PanelBottom {
		get {
			if (_panelBottom == null) {
				_panelBottom = GetChild(PANEL_BOTTOM);
			}
			return _panelBottom;
		}
	}

	/// <summary>
	/// Returns Star1 through Star6 from the riddle popup, filled on the first read while starList
	/// is empty. A list that already holds items is returned unchanged, whatever it contains.
	/// </summary>
	public List<GameObject> Stars {
		get {
			if (starList.Count == 0) {
				for (var i = 1; i <= 6; i++) {
					// i.ToString() gives the same text as the implicit conversion in the popup
					// getters; for example, i = 6 yields ".../Stars/Star6".
					starList.Add(GetChild(SP_STARS + i.ToString()));
				}
			}
			return starList;
		}
	}
	#endregion
}
