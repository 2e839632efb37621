using UnityEngine;
using System.Collections;
using Com.EpixCode.Util.Events;
using EventObject = Com.EpixCode.Util.Events.EpixEvents.EventObject;

/// <summary>
/// Plays a puzzle the player made (MY_PUZZLE) or received (RANDOM): number currentStage, then the following
/// ones through the end screen's next.
/// </summary>
public class MyPuzzleInGameState : BasicGameState {

	private const string LBL_RESULT = "CenterAnchor/EndScreen/LblResult";

	private MyPuzzleInGameView _myView;
	private GameManager _gManager;

	public override void OnStart() {
		view = MyPuzzleInGameView.Create();
		_myView = view as MyPuzzleInGameView;
		_gManager = GameManager.instance;

		_myView.onClickBack += OnClickBack;
		_myView.onClickUndo += OnClickUndo;
		_myView.onClickNext += OnClickNext;
		_myView.onClickShare += OnClickShare;
		this.AddGlobalEventListener(MyPuzzleEvents.EVENT_SHOW_WIN, ShowWinHandler);

		StartCoroutine(LoadPuzzle());
		base.OnStart();
	}

	public override void OnUpdate() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnClickBack(null);
		}
	}

	public override void OnEnd() {
		this.RemoveGlobalEventListener(MyPuzzleEvents.EVENT_SHOW_WIN, ShowWinHandler);
		base.OnEnd();
	}

	/// <summary>
	/// Waits a frame first: the board's GridMaker.Start must have run, and the cells of the puzzle
	/// before are only gone at the end of the frame they were destroyed in.
	/// </summary>
	IEnumerator LoadPuzzle() {
		yield return null;
		_gManager.usedDotCount = 0;
		_gManager.movesUsed = 0;
		_gManager.usedBlockList.Clear();

		_myView.LblStage.text = "Puzzle " + (_gManager.currentStage + 1);
		_myView.BtnUndo.SetActive(true);
		_myView.CreateGrid(_gManager.currentStage);
		_myView.AnimateGrid(true);

		static_audiomanager.getInstance.PlayIngameSFX(0.3f);
		static_audiomanager.getInstance.InterpolateBgmVolume(0, 0.5f);
		_gManager.FadeOut();
	}

	#region Buttons
	void OnClickBack(GameObject go) {
		static_audiomanager.getInstance.PlayBtnSound();
		stateManager.PopState();
	}

	/// <summary>
	/// Takes back every move, as the case screen's undo does; refused while a block still moves.
	/// </summary>
	void OnClickUndo(GameObject go) {
		static_audiomanager.getInstance.PlayBtnSound();
		if (_gManager.isMoving) {
			return;
		}
		foreach (DotController block in GridMaker.instance.playerBlocks) {
			if (block.isMoving) {
				return;
			}
		}
		_gManager.UndoAllMoves(null);
	}

	/// <summary>
	/// The following puzzle, or back to the list past the last one. A received puzzle played this way
	/// is no longer new, as one clicked in the list.
	/// </summary>
	void OnClickNext(GameObject go) {
		static_audiomanager.getInstance.PlayBtnSound();
		_gManager.currentStage++;
		if (_gManager.currentStage == PuzzleCount()) {
			stateManager.PopState();
			return;
		}
		if (_gManager.gameMode == GameMode.RANDOM) {
			SavedDataManager.ClearNewReceived(_gManager.currentStage);
		}
		_myView.StoryBG.SetActive(false);
		_myView.GetChild(LBL_RESULT).SetActive(false);
		TweenAlpha.Begin(_myView.ImgOverlay, 0, 0);
		_myView.AnimateGrid(false);
		Invoke("NextPuzzle", 0.5f);
	}

	void NextPuzzle() {
		_myView.ResetGrid();
		StartCoroutine(LoadPuzzle());
	}

	void OnClickShare(GameObject go) {
		StartCoroutine(ShareImg());
	}

	/// <summary>
	/// Next and share are hidden for the frame the screenshot is taken in.
	/// </summary>
	IEnumerator ShareImg() {
		_myView.BtnNext.SetActive(false);
		_myView.BtnFBShare.SetActive(false);
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(SocialGameManager.instance.OnClickShare());
		_myView.BtnNext.SetActive(true);
		_myView.BtnFBShare.SetActive(true);
	}
	#endregion

	#region End screen
	void ShowWinHandler(EventObject eventObject) {
		_myView.BtnUndo.SetActive(false);
		StartCoroutine(ShowEndScreen());
	}

	IEnumerator ShowEndScreen() {
		yield return new WaitForSeconds(1f);
		TweenAlpha.Begin(_myView.ImgOverlay, 0.7f, 0.15f);
		_myView.StoryBG.SetActive(true);
		iTween.ScaleFrom(_myView.StoryBG, iTween.Hash("y", 0, "time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutCubic));
		static_audiomanager.getInstance.PlayWin();

		GameObject lblResult = _myView.GetChild(LBL_RESULT);
		lblResult.GetComponent<UILabel>().text = "You finished this stage in " + _gManager.movesUsed + " moves!";
		lblResult.SetActive(true);

		yield return new WaitForSeconds(0.3f);
		static_audiomanager.getInstance.play_sfx(SFX.STARS);
		foreach (GameObject star in _myView.Stars) {
			iTween.PunchScale(star, iTween.Hash("amount", Vector3.one, "time", 0.5f, "islocal", true));
			yield return new WaitForSeconds(0.1f);
		}
	}
	#endregion

	private int PuzzleCount() {
		if (_gManager.gameMode == GameMode.MY_PUZZLE) {
			return SavedDataManager.TotalSavedPuzzleCount();
		}
		return SavedDataManager.ReceivedPuzzleCount();
	}
}
