/*
 * Runs the screen that previews a saved puzzle so the player can solve it, edit it, delete it or
 * move on to the next one. OnStart builds the view, hooks its button delegates and the solved and
 * reset-screen global events, then Init loads the puzzle at CreatePuzzleManager's preview index. A
 * solved event starts AnimateWin, which unhooks the buttons, plays the end screen and star
 * animations, then hooks them back. Next then advances the index and either reloads through Init
 * or pops the state after the last puzzle. Shared state lives in GameManager.instance,
 * CreatePuzzleManager.instance and SavedDataManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Com.EpixCode.Util.Events.EpixEvents;

public class PuzzlePreviewState : BasicGameState
{
	/// <summary>
	/// Set only by the first OnStart; later instances leave it pointing at the first one.
	/// </summary>
	public static PuzzlePreviewState instance;

	private PuzzlePreviewView _myView;
	private GameManager _gManager;

	/// <summary>
	/// Counts accepted reset clicks and wraps to zero on every fifth, when an ad is shown.
	/// </summary>
	private int resetCounter;

	/// <summary>
	/// Copy of the view's star objects, cleared and refilled on every Init.
	/// </summary>
	public List<GameObject> starList = new List<GameObject>();

	public PuzzlePreviewState() {}

	public override void OnStart ()
	{
		view = PuzzlePreviewView.Create();
		_myView = view as PuzzlePreviewView;

		// add global event listeners
		this.AddGlobalEventListener("EVENT_PUZZLE_SOLVED", PuzzleSolvedHandler);
		this.AddGlobalEventListener("PUZZLE_PREVIEW_RESET_SCREEN", ResetScreenHandler);

		Init();

		base.OnStart();

		if(instance == null)
		{
			instance = this;
		}
	}

	void OnEnable()
	{
		_gManager = GameManager.instance;
		_gManager.usedDotCount = 0;
		_gManager.SetBlur(false);
		// FadeOut is invoked by name after 0.7 seconds, so renaming that method silently stops the
		// fade.
		Invoke("FadeOut", 0.7f);
	}

	void FadeOut()
	{
		GameManager.instance.FadeOut();
	}

	public override void OnEnd()
	{
		RemoveGUIListeners();
		base.OnEnd();
	}

	public override void OnUpdate()
	{
		// Escape acts like the Back button and passes a null GameObject, since no button was
		// clicked.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickBack(null);
		}
	}
		
	private void AddGUIListeners()
	{
		_myView.onClickBack += OnClickBack;
		_myView.onClickEdit += OnClickEdit;
		_myView.onClickDelete += OnClickDelete;
		_myView.onClickNext += OnClickNext;
		_myView.onClickReset += OnClickReset;
	}

	private void RemoveGUIListeners()
	{
		_myView.onClickBack -= OnClickBack;
		_myView.onClickEdit -= OnClickEdit;
		_myView.onClickDelete -= OnClickDelete;
		_myView.onClickNext -= OnClickNext;
		_myView.onClickReset -= OnClickReset;
	}

	private void Init()
	{
		AddGUIListeners();
		InitInstance();
	}

	private void InitInstance()
	{
		// Runs at start and again, 0.5 seconds after Next, for each following puzzle. It reloads
		// the title and grid for the current preview index and empties GameManager's used-block
		// list.
		_gManager = GameManager.instance;
		_gManager.SetBlur(false);

		// Init runs again for each next puzzle, so the list is cleared first.
		starList.Clear();
		starList.AddRange(_myView.Stars);
		
		_myView.UpdateTitle();
		_myView.CreateGrid();
		static_audiomanager.getInstance.PlayIngameSFX(0.3f);
		static_audiomanager.getInstance.InterpolateBgmVolume(0, 0.5f);

		_gManager.usedBlockList.Clear();
	}

	private void OnClickBack(GameObject go)
	{
		if(this != null)
		{
			// Stopping coroutines halts a running AnimateWin, so the end screen is not rebuilt
			// while leaving.
			StopAllCoroutines();
			static_audiomanager.getInstance.PlayBtnSound();
			_gManager.SetBlur(false);
			_myView.AnimateGrid(false);
			ResetEndScreen();
			// The pop waits 0.5 seconds so the grid's closing animation and the end-screen fade
			// can play.
			Invoke("PopState", 0.5f);
		}
	}

	private void OnClickEdit(GameObject go)
	{
		static_audiomanager.getInstance.PlayBtnSound();
		// With the solved listener removed, solving cannot start the win sequence while editing;
		// ResetScreenHandler adds it back and rebuilds the grid.
		this.RemoveGlobalEventListener("EVENT_PUZZLE_SOLVED", PuzzleSolvedHandler);
		_gManager.FadeIn(0.5f);
		
		_gManager.ClearUsedBlocks();
		_gManager.DisableLines(null);
		CreatePuzzleManager.instance.editPuzzle = true;
		// Loading waits the same 0.5 seconds as the FadeIn, so the create screen is pushed once
		// the fade ends.
		Invoke("LoadCreatePuzzle", 0.5f);

		_myView.ResetGrid();
	}

	private void LoadCreatePuzzle()
	{
		MonoSingleton<Game>.instance.PushState(GameStateType.CREATE_PUZZLE, true);
	}

	private void PopUpsResult(bool yes)
	{
		// Callback of the delete confirmation popup; a no answer does nothing. On yes it deletes
		// the saved puzzle, broadcasts that puzzles changed plus the deleted index, then leaves as
		// Back does.
		if (yes)
		{
			_gManager.ClearUsedBlocks();
			int puzzleIndex = CreatePuzzleManager.instance.puzzleToPreviewIndex;
			int selectedRow = CreatePuzzleManager.instance.selectedRow;
			SavedDataManager.DeleteSavedPuzzle(selectedRow, puzzleIndex);
			this.DispatchGlobalEvent("EVENT_PUZZLE_UPDATE");
			this.DispatchGlobalEvent("PUZZLE_DELETED", puzzleIndex);
			OnClickBack(null);
		}
	}

	private void OnClickDelete(GameObject go)
	{
		static_audiomanager.getInstance.PlayBtnSound();
		PopUpPanelController.CreatePopUp(PopUpsResult, PopUpType.Type_DeletePuzzle, ButtonType.ButtonType_Options);
	}

	private void PuzzleSolvedHandler(EventObject eventObject)
	{
		StartCoroutine(AnimateWin());

		Debug.Log(">> puzzle solved");
	}

	private void ResetScreenHandler(EventObject eventObject)
	{
		this.AddGlobalEventListener("EVENT_PUZZLE_SOLVED", PuzzleSolvedHandler);
		_myView.CreateGrid();
	}

	private void OnClickReset(GameObject go)
	{
		static_audiomanager.getInstance.PlayBtnSound();

		// Resets are ignored while GameManager reports pieces moving, and ignored clicks do not
		// count toward the ad.
		if(_gManager.isMoving) {
		   return;
		}

		resetCounter++;
		
		// Example: the fifth accepted reset shows an ad and sets the counter back to 0, so the
		// tenth shows the next one.
		if(resetCounter == 5) 
		{
			resetCounter = 0;
			SocialGameManager.instance.ShowAds(CloseAds);
		}

		_gManager.UndoAllMoves(null);
	}

	/// <summary>
	/// Ad callback; the result string is not used.
	/// </summary>
	private void CloseAds(string result) { }

	IEnumerator AnimateWin()
	{
		// Buttons stay unhooked for the whole sequence and are hooked again on its last step, so
		// clicks during it are dropped.
		RemoveGUIListeners();

		_myView.StoryBG.SetActive(false);
		yield return StartCoroutine(ShowEndScreen());

		for(int i = 0; i < starList.Count; i++)
		{
			starList[i].SetActive(true);
			// Each star tweens from local position zero to its own place, so the stars spread out
			// from their parent's origin.
			iTween.MoveFrom(starList[i], iTween.Hash("position", Vector3.zero, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
		}

		yield return new WaitForSeconds(0.5f);

		// Alpha is set to 0 at once before the label is shown, then faded to 1 over 0.5 seconds,
		// so it never appears at full opacity first.
		TweenAlpha.Begin(_myView.LblResult.gameObject, 0, 0);
		_myView.LblResult.gameObject.SetActive(true);
		TweenAlpha.Begin(_myView.LblResult.gameObject, 0.5f, 1);
		iTween.ScaleFrom(_myView.LblResult.gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		static_audiomanager.getInstance.PlayWin();
		static_audiomanager.getInstance.play_sfx(SFX.STARS);

		// Assumes six stars. At counter 3 it lights star index 5 and at counter 5 star index 3, so
		// those two light in swapped order, each 0.1 seconds apart.
		for(int starCounter = 0; starCounter < _myView.Stars.Count; starCounter++)
		{
			if(starCounter == 3)
			{
				starList[5].SetActive(true);
				iTween.PunchScale(starList[5], iTween.Hash("amount", new Vector3(1, 1, 1), "time", 0.5f, "islocal", true));

				ParticleSystem ps = starList[5].transform.GetChild(0).GetComponent<ParticleSystem>();
				ps.Play();
				yield return new WaitForSeconds(0.1f);
			}
			else if(starCounter == 5)
			{
				starList[3].SetActive(true);
				iTween.PunchScale(starList[3], iTween.Hash("amount", new Vector3(1, 1, 1), "time", 0.5f, "islocal", true));

				ParticleSystem ps = starList[3].transform.GetChild(0).GetComponent<ParticleSystem>();
				ps.Play();
				yield return new WaitForSeconds(0.1f);
			}
			else if(starCounter != 3 || starCounter != 5) // normal stars
			{
				starList[starCounter].SetActive(true);
				iTween.PunchScale(starList[starCounter], iTween.Hash("amount", new Vector3(1, 1, 1), "time", 0.5f, "islocal", true));

				ParticleSystem ps = starList[starCounter].transform.GetChild(0).GetComponent<ParticleSystem>();
				ps.Play();
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		yield return new WaitForSeconds(0.5f);
		
		_myView.BtnNext.SetActive(true);
		_myView.BtnNext.transform.localScale = Vector3.one;
		// Next pulses from 0.8 up to full scale and back in a ping-pong loop.
		iTween.ScaleFrom(_myView.BtnNext.gameObject, iTween.Hash("scale", new Vector3(0.8f, 0.8f, 0.8f), "time", 0.5f, "islocal", true, "looptype", iTween.LoopType.pingPong));
		
		yield return new WaitForSeconds(0.5f);
		AddGUIListeners();
	}

	private void OnClickNext(GameObject go)
	{
		RemoveGUIListeners();
		static_audiomanager.getInstance.PlayBtnSound();
		CreatePuzzleManager.instance.puzzleToPreviewIndex ++;

		// Example: advancing from index 9 to 10 shows an ad, so one ad appears for every ten
		// puzzles advanced.
		if(CreatePuzzleManager.instance.puzzleToPreviewIndex % 10 == 0)
		{
			SocialGameManager.instance.ShowAds(CloseAds);
		}

		_myView.ResetGrid();
		_myView.AnimateGrid(false);
		ResetEndScreen();

		// Hiding the stars lets the next win reveal them again from a hidden state.
		for(int i = 0; i < _myView.Stars.Count; i++)
		{
			starList[i].SetActive(false);
		}

		Debug.Log("index:" + CreatePuzzleManager.instance.puzzleToPreviewIndex + "  count:" + PuzzleCount());
		// Example: with three puzzles, advancing from index 2 to 3 matches the count and pops
		// back; otherwise Init reloads after 0.5 seconds.
		if(CreatePuzzleManager.instance.puzzleToPreviewIndex == PuzzleCount())
		{
			Invoke("PopState", 0.5f);
			Debug.Log("POP!!!!");
		}
		else
		{
			Invoke("Init", 0.5f);
		}
	}

	private void PopState()
	{
		// Invoked by name after the 0.5-second delays in Back and Next.
		_gManager.SetBlur(false);
		stateManager.PopState();
	}

	IEnumerator ShowEndScreen()
	{
		// The whole coroutine takes about 1.4 seconds, and AnimateWin waits for it before
		// revealing the stars.
		yield return new WaitForSeconds(1f);
		// The overlay dims to 0.15 alpha over 0.7 seconds; the story panel then grows in from zero
		// height.
		TweenAlpha.Begin(_myView.ImgOverlay, 0.7f, 0.15f);
		yield return new WaitForSeconds(0.3f);

		static_audiomanager.getInstance.PlayWin();

		_myView.StoryBG.transform.localScale = Vector3.one;
		TweenAlpha.Begin(_myView.StoryBG, 0.3f, 1);
		_myView.StoryBG.SetActive(true);
		iTween.ScaleFrom(_myView.StoryBG, iTween.Hash("y", 0, "time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutCubic));

		yield return new WaitForSeconds(0.1f);
	}

	private void ResetEndScreen()
	{
		_myView.LblResult.transform.localScale = Vector3.one;
		_myView.LblResult.transform.localScale = Vector3.one;
		_myView.BtnNext.transform.localScale = Vector3.one;

		_myView.LblResult.gameObject.SetActive(false);
		_myView.BtnNext.SetActive(false);
		// Clears the Dot component's dotList so dots from this round do not carry into the next.
		_myView.Dot.GetComponent<Dot>().dotList.Clear();
		// The overlay clears at once, while the story panel fades out over 0.2 seconds.
		TweenAlpha.Begin(_myView.ImgOverlay, 0, 0);
		TweenAlpha.Begin(_myView.StoryBG, 0.2f, 0);
	}

	// ---------------- GAME MODE CONDITIONS ------------------

	private int PuzzleCount()
	{
		// Picks the count matching the game mode; any other mode returns 0.
		if(_gManager.gameMode == GameMode.MY_PUZZLE)
		{
			return SavedDataManager.TotalSavedPuzzleCount();
		}
		else if(_gManager.gameMode == GameMode.RANDOM)
		{
			return SavedDataManager.ReceivedPuzzleCount();
		}
		else if(_gManager.gameMode == GameMode.MULTIPLAYER)
		{
			return SavedDataManager.SavedPuzzleCount(CreatePuzzleManager.instance.selectedRow);
		}

		return 0;
	}
	
	public static void ShowPopFirstBlock()
	{
		// Static, so it can be called without an instance; the popup's callback only logs.
		OKPopPanelController.CreatePopUp("Lamp should be moved first!", OnFirstBlockCallback);	
	}
	
	public static void OnFirstBlockCallback(bool yes)
	{
		if (yes)
		{
			Debug.Log("POP firstblock popup");
		}
	}
}
