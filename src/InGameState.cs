/*
 * Runs one play session of a puzzle stage in either RIDDLE or QUOTES mode. It resets the shared
 * GameManager counters, shows any new-object intros or the mode's intro, wires the view's button
 * events, and drives the win, result and restart sequences as timed coroutines. OnStart builds the
 * view and calls Init, then InitInstance. Next, Restart and the menu confirm tear the stage down,
 * then either reload it through a delayed InitInstance or pop the state after 0.5 s. A RIDDLE win
 * goes from ShowWin to ShowEndScreen, RiddleResult and AnimateStar; a QUOTES win goes through
 * AnimateStamp, and a confirmed trial popup starts TrialResult. Button listeners are removed
 * before each popup and re-added when it is cancelled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InGameState : BasicGameState {

    /// <summary>
    /// Set in Awake, so it points at the most recently awakened instance.
    /// </summary>
    public static InGameState instance;

    private InGameView _ingameView;
    private GameManager _gManager;
    private CsvManager _csvManager;
    private ClueManager _clueManager;
    private GameObject loadedStage;
    /// <summary>
    /// Counts undos since the stage loaded or since the last undo ad; InitInstance zeroes it.
    /// </summary>
    private int resetCounter;
    private static_audiomanager _audio;	

    private int modeType;

	/// <summary>
	/// Set by ShowWin and cleared only by ResetEndScreen.
	/// </summary>
	public bool puzzleSolved;
	/// <summary>
	/// True only during the 1.8 s window after the stamp lands in AnimateStamp; a click in that
	/// window skips straight to the end screen.
	/// </summary>
	public bool onStamp;
    private GameObject _cluePopup;

	/// <summary>
	/// Visibility toggle for the murder notes panel; only OnClickNotes flips it.
	/// </summary>
	private bool isNoteOpened;

    /// <summary>
    /// Intro objects created by CheckNewObject; when the list is not empty, InitInstance shows the
    /// first one instead of calling LoadStage.
    /// </summary>
    public List<GameObject> introObj = new List<GameObject>();

	/// <summary>
	/// Pool of free clue popups: GetPopupClue takes a random one out, UpdateCluePopup puts it back,
	/// and InitInstance refills both pools from the view.
	/// </summary>
	public List<GameObject> topPopup = new List<GameObject>();
	public List<GameObject> bottomPopup = new List<GameObject>();

	private void Awake() {
		instance = this;
	}

    public override void OnStart ()
	{
		// The view must exist before Init, because AddGUIListeners subscribes to _ingameView's
		// events.
		view = InGameView.Create();
		_ingameView = view as InGameView;																																																											
		Init();
		base.OnStart();
	}

	public override void OnUpdate ()
	{
		// Escape opens the same menu popup as the menu button; OnClickMenu ignores its argument,
		// so null is fine.
		if(Input.GetKeyDown(KeyCode.Escape))
        {
			OnClickMenu (null);
		}
		// StopCoroutine with a string only stops coroutines started by name, which is why
		// AnimateStamp and ShowEndScreen are always started with strings; ShowEndScreen is then
		// restarted from the beginning.
		if(Input.GetMouseButtonDown(0) && this.onStamp) {
			StopCoroutine("AnimateStamp");
			StopCoroutine("ShowEndScreen");
			onStamp = false;
			StartCoroutine("ShowEndScreen");
		}
	}

    public override void OnEnd ()
	{
		RemoveGUIListeners();
		base.OnEnd ();
	}

	void Init()
	{
		// Fetches the shared singletons; InitInstance relies on _clueManager being set here.
		_audio = static_audiomanager.getInstance;
		_clueManager = ClueManager.instance;
		InitInstance();
	}

	void InitInstance()
	{
		// Also reached through Invoke, 0.5 s after Next or Restart asks GameManager for a new
		// stage, so loadedStage below is read from that new stage.
		AddGUIListeners();

		_gManager = GameManager.instance;
		// Per-stage counters; every load starts from zero dots, zero moves and an empty used-block
		// list.
		_gManager.usedDotCount = 0;
		_gManager.movesUsed = 0;
		_gManager.usedBlockList.Clear();
		_gManager.SetBlur(false);
		_gManager.inGame = true;
		resetCounter = 0;

		// Only QUOTES mode chooses a random suspect, using GameManager's suspect count.
		if(_gManager.gameMode == GameMode.QUOTES) 
			_clueManager.GetRandomSuspect(_gManager.GetSuspectCount());

		// Stays hidden until AnimateTapToStart turns it on.
		_ingameView.TapCollider.SetActive(false);
		loadedStage = _gManager.loadedStage;

		CheckNewObject();

		// With no new-object intros the stage loads at once; otherwise only the intro is shown
		// after 0.5 s, and LoadStage is not called on that path.
		if(introObj.Count <= 0) {
			LoadStage();
		} else {
			Invoke ("LoadNewObj",0.5f);
		}

		// The pools are rebuilt from the view on every load, so popups handed out during the
		// previous stage become available again.
		topPopup.Clear();
		bottomPopup.Clear();
		topPopup.AddRange(_ingameView.popupTop);
		bottomPopup.AddRange(_ingameView.popupBottom);

		onStamp = false;
	}

    void AddGUIListeners()
    {
		// These five events are cleared so repeated calls cannot stack handlers. The other four
		// are only removed by RemoveGUIListeners, which every reload and popup path runs before
		// this is called again.
		_ingameView.onClickMenu = null;
        _ingameView.onClickNext = null;
        _ingameView.onClickUndo = null;
        _ingameView.onClickShare = null;
        _ingameView.onClickSkip = null;

		_ingameView.onClickMenu += OnClickMenu;
		_ingameView.onClickNext += OnClickNext;
		_ingameView.onClickUndo += OnClickUndo;
        _ingameView.onClickShare += OnClickShare;
        _ingameView.onClickSkip += OnClickSkip;
		_ingameView.onClickSolve += OnClickSolve;
		_ingameView.onClickNotes += OnClickNotes;
		_ingameView.onClickRestart += OnClickRestart;
        _ingameView.onClickTapCollider += OnClickTapCollider;

    }

    /// <summary>
    /// Also removes onClickNextIntro, which ShowButtonIntro adds. Removing a handler that is not
    /// attached leaves a C# event unchanged.
    /// </summary>
    void RemoveGUIListeners()
    {
		_ingameView.onClickMenu -= OnClickMenu;
		_ingameView.onClickNext -= OnClickNext;
		_ingameView.onClickUndo -= OnClickUndo;
		_ingameView.onClickNextIntro -= OnClickNextIntro;
        _ingameView.onClickShare -= OnClickShare;
        _ingameView.onClickSkip -= OnClickSkip;
		_ingameView.onClickSolve -= OnClickSolve;
		_ingameView.onClickNotes -= OnClickNotes;
		_ingameView.onClickRestart -= OnClickRestart;
        _ingameView.onClickTapCollider -= OnClickTapCollider;
    }
		
	void OnClickMenu (GameObject go)
	{
		// Listeners stay off while the menu popup is open; MainMenuCallBack re-adds them if the
		// player cancels.
		RemoveGUIListeners();
		_audio.PlayBtnSound();

		PopUpPanelController.CreatePopUp(MainMenuCallBack,PopUpType.Type_MainMenu,ButtonType.ButtonType_Options);

    }
	void OnClickUndo (GameObject go)
	{
		_audio.PlayBtnSound();
		// Undo is refused while GameManager reports movement or while any player block is still
		// moving.
		if(_gManager.isMoving) 
			return;

		// The stage's first child carries the GridMaker; undo only runs when the player has placed
		// at least one block.
		if(loadedStage.transform.GetChild(0).gameObject.GetComponent<GridMaker>().playerBlocks.Count > 0)
		{
			List<DotController> blocks = new List<DotController>();
			blocks.AddRange(loadedStage.transform.GetChild(0).gameObject.GetComponent<GridMaker>().playerBlocks);

			for (int i = 0; i < blocks.Count; i++) {
				if(blocks[i].isMoving) 
					return;
			} 

			// Rolls back every move at once rather than the last move only.
			_gManager.UndoAllMoves(loadedStage.transform.GetChild(0).gameObject.GetComponent<GridMaker>());

			// Every fifth undo shows an ad and restarts the count; the ad's result is ignored.
			resetCounter++;
			if(resetCounter == 5)
			{
				SocialGameManager.instance.ShowAds(IgnoreAdResult);
				resetCounter = 0;
			}
		}

		// In QUOTES mode the bottom panel is hidden even when there was nothing to undo.
		if(_gManager.gameMode == GameMode.QUOTES) 
			BottomPanelController.instance.ShowPanel(false,false,false);
	}

	void OnClickNext (GameObject go)
	{
		// Incremented first, so the ad check and LoadStage use the new index. For example,
		// finishing currentStage 9 makes it 10, 10 % 10 is 0 so an ad shows, and stage 11 is
		// requested.
		_gManager.currentStage++;
		_audio.PlayBtnSound();

		RemoveGUIListeners();

		if(_gManager.currentStage % 10 == 0) 
			SocialGameManager.instance.ShowAds(IgnoreAdResult);

		if(_gManager.gameMode == GameMode.QUOTES)
		{
			BottomPanelController.instance.ShowPanel(false,false,false);
			DisablePopups();
		}
			
		_ingameView.LblResult.gameObject.SetActive(false);
		LoadIngame(false);

		// The current stage controller is kept for destruction and deactivated before the next
		// stage is requested.
		_gManager.stageTodestroy = _gManager.stageController;
		_gManager.stageTodestroy.DeactivateStage();

		// After the increment, 25 means the last stage was finished: the suspects are cleared and
		// the state pops instead of loading another stage.
		if(_gManager.currentStage == 25) {
			Debug.Log("Last Stage");
			ClueManager.instance.suspectGOList.Clear();

			Invoke ("PopState",0.5f);
		}
		else {
			_gManager.LoadStage(_gManager.currentStage + 1);

			Invoke("InitInstance",0.5f);
		}
		// Fades in on both the last-stage path and the next-stage path.
		_gManager.FadeIn(0.5f);
	}

	/// <summary>
	/// In RIDDLE mode this moves on to the stage itself; in QUOTES mode it also resets the
	/// suspects.
	/// </summary>
	void OnClickNextIntro (GameObject go)
	{
		_audio.PlayBtnSound();
		if(_gManager.gameMode == GameMode.RIDDLE)
        {
			StartCoroutine(LoadRiddle());
		}
		else if(_gManager.gameMode == GameMode.QUOTES)
		{
			StartCoroutine(LoadCase());
			ClueManager.instance.ResetSuspects();
		}
	}

    void OnClickShare (GameObject go)
    {
		StartCoroutine(ShareImg());
    }

	/// <summary>
	/// Reloads the same stage: the stage index is not incremented before LoadStage(currentStage +
	/// 1). An ad shows on multiples of 10 other than 0.
	/// </summary>
	void OnClickRestart (GameObject go)
	{
		RemoveGUIListeners();
		_audio.PlayBtnSound();
		_audio.StopIngameSFX();

		if(_gManager.gameMode == GameMode.QUOTES)
		{
			DisablePopups();
			BottomPanelController.instance.ShowPanel(false,false,false);
		}
			
		_gManager.stageTodestroy = _gManager.stageController;
		_gManager.stageTodestroy.DeactivateStage();

		_gManager.LoadStage(_gManager.currentStage + 1);
		if(_gManager.currentStage % 10 == 0 && _gManager.currentStage != 0) 
			SocialGameManager.instance.ShowAds(IgnoreAdResult);

		Invoke("InitInstance",0.5f);

		LoadIngame(false);
		_gManager.FadeIn(0.5f);
	}

    /// <summary>
    /// QUOTES start tap: hides the collider and the news panel, shows the board, and lifts Holder
    /// from -275 (set in LoadStage) to -130.
    /// </summary>
    void OnClickTapCollider (GameObject go)
    {
        _audio.PlayIngameSFX(0.3f);
        _ingameView.TapCollider.SetActive(false);
		BottomPanelController.instance.ShowPanel(false,false,false);
        LoadIngame(true);
		_ingameView.Holder.transform.localPosition = new Vector3(0,-130);
		_ingameView.PanelNews.SetActive(false);
    }

	#region NEWOBJECT

	/// <summary>
	/// For each new-object key on the active grid that SavedDataManager reports as new, loads the
	/// Resources prefab "Prefabs/NewObjectIntro/&lt;key&gt;_INTRO", parents it under the UI root at
	/// unit scale and the origin, and hides it until LoadNewObj runs.
	/// </summary>
	void CheckNewObject() {
		for (int i = 0; i < _gManager.activegrid.newObjecttoLoad.Count; i++)
		{
            if (SavedDataManager.instance.GetNewObject(_gManager.activegrid.newObjecttoLoad[i].ToString()))
            {
                Debug.Log("FOUND OBJECT");
                introObj.Add(Instantiate(Resources.Load("Prefabs/NewObjectIntro/" + _gManager.activegrid.newObjecttoLoad[i].ToString()+"_INTRO", typeof(GameObject))) as GameObject);
                GameObject newObj = introObj[introObj.Count - 1];
                newObj.transform.parent = MonoSingleton<Game>.instance.gameUiRoot.transform;
                newObj.transform.localScale = Vector3.one;
                newObj.transform.localPosition = Vector3.zero;
                newObj.SetActive(false);
            }			
		}
	}

	/// <summary>
	/// Hides both panels and fades the screen out before showing the intro.
	/// </summary>
	void LoadNewObj() {
		_ingameView.PanelTop.SetActive(false);
		_ingameView.PanelBottom.SetActive(false);
		_gManager.FadeOut();
		// Only the first intro is shown here.
		introObj[0].SetActive(true);
	}
	#endregion

	/// <summary>
	/// Setting transform.parent keeps the world scale, so the local scale is reset to one to match
	/// the panel's own scaling.
	/// </summary>
	public void ParentSuspect(GameObject suspect) {
		suspect.transform.parent = _ingameView.suspectPanel.transform;
		suspect.transform.localScale = Vector3.one;
	}

	#region POPPANEL

	// Open Menu Popup
    public void MainMenuCallBack(bool yes)
    {
        if(yes)
        {
			Debug.Log ("OnclickBack");
			// Also stops the stamp and end-screen coroutines, so none of them can act on the stage
			// being left.
			StopAllCoroutines();
			_audio.PlayBtnSound();
			_audio.StopIngameSFX();
            _gManager.usedBlockList.Clear();

			_gManager.stageTodestroy = _gManager.stageController;
			_gManager.stageController.DeactivateStage();

			// The new-object intros are children of the UI root: they go with the stage.
			CancelInvoke("LoadNewObj");
			// Each intro is destroyed and the list emptied, so the next InitInstance checks for
			// new objects from a clean list.
			for (int i = 0; i < introObj.Count; i++)
				Destroy(introObj[i]);
			introObj.Clear();

            LoadIngame(false);
			// Uses the same 0.5 s delay before popping as the last-stage path in OnClickNext.
			Invoke("PopState",0.5f);

			if(_gManager.gameMode == GameMode.QUOTES) {
				ClueManager.instance.suspectGOList.Clear();
				DisablePopups();
			}
		}
        else {
            // Cancelling restores the listeners that OnClickMenu removed.
            AddGUIListeners();
        }
    }

	void PopState()
	{
		stateManager.PopState ();
	}

	/// <summary>
	/// Pops the state only on yes, but saves the cleared level either way.
	/// </summary>
	void PopCallback(bool yes = true)
	{
		if(yes) 
			stateManager.PopState ();

		SavedDataManager.instance.SaveLevelCleared(_gManager.gameMode,_gManager.currentStageMode);
	}
	#endregion

	/// <summary>
	/// Called by ShowEndScreen so the undo button no longer reaches OnClickUndo once the stage is
	/// solved.
	/// </summary>
	public void RemoveUndoListener() {
		_ingameView.onClickUndo -= OnClickUndo;
	}

	#region INTRO

	/// <summary>
	/// Acts only once keyIndex is above 3: after 3 s it performs the same intro teardown as the end
	/// of ShowStage.
	/// </summary>
	IEnumerator ActivateStageIntro()
	{
		if(_csvManager.keyIndex > 3) 
		{
		yield return new WaitForSeconds(3f);
		_ingameView.BtnNextIntro.SetActive(false);
			LoadIngame(true);
		StartCoroutine(ResetIntro());
		ShowIntroText(false);	
			_ingameView.PanelIntro.transform.localPosition = new Vector3(_ingameView.PanelIntro.transform.localPosition.x,-435f);
		}
	}

    IEnumerator ShareImg()
    {
        // The Next and share buttons are hidden from the end of the frame until one frame after
        // SocialGameManager's share coroutine finishes, then shown again.
        _ingameView.BtnNext.SetActive(false);
        _ingameView.BtnFBShare.SetActive(false);

        yield return new WaitForEndOfFrame();

        yield return StartCoroutine(SocialGameManager.instance.OnClickShare());

        yield return new WaitForEndOfFrame();

				_ingameView.BtnNext.SetActive(true);
				_ingameView.BtnFBShare.SetActive(true);
    }

    /// <summary>
    /// true shows the board and animates the pins (RIDDLE also shows the top panel); false resets
    /// the whole end screen instead.
    /// </summary>
    void LoadIngame(bool activate)
	{
		if(activate) 
		{
			if(_gManager.gameMode == GameMode.RIDDLE)
				_ingameView.PanelTop.SetActive(true);
			
			_gManager.stageController.AnimatePins(true);
		}
		else 
		{
			ResetEndScreen();
		}
	}

	public void LoadStage()
	{
		// _csvManager is first assigned here, so ShowIntroText and SetRiddle depend on LoadStage
		// having run first.
		_csvManager = CsvManager.instance;
		_gManager.FadeIn(0.3f);
		switch (_gManager.gameMode)
		{	
            case GameMode.RIDDLE:
				// RIDDLE MODE
				_ingameView.PanelTop.SetActive(false);
				_ingameView.PanelBottom.SetActive(false);
                // The label is one-based: currentStage 0 shows "Riddle 1".
                _ingameView.LblStage.text = "Riddle " + (_gManager.currentStage + 1).ToString();
				StartCoroutine(LoadRiddleIntro());
			break;

            case GameMode.QUOTES:
				// QUOTES MODE
				_ingameView.LblUncover.text = _csvManager.GetCSVText().ToUpper();
                _ingameView.LblStage.text = "Case " + (_gManager.currentStage + 1).ToString();
				_ingameView.PanelNews.SetActive(true);

				_ingameView.Holder.transform.localPosition = new Vector3(0,-275);
				_ingameView.LblSuspects.text = _clueManager.suspectGOList.Count + " Suspects have been identified.";
				// Started by name, matching the other string-started coroutines in this class.
				StartCoroutine("AnimateTapToStart");
			break;

			default:
				
			Debug.Log("Invalid Mode!");
			break;
		}
	}

	/// <summary>
	/// After 1 s it fades out, lowers the music to 0 over 0.5 s, and shows both panels and the tap
	/// collider. The start label then pulses in a ping-pong loop until ResetEndScreen stops its
	/// tween.
	/// </summary>
	IEnumerator AnimateTapToStart() {
        yield return new WaitForSeconds(1f);
        _gManager.FadeOut();
        _audio.PlayIngameSFX(0.1f);
        _audio.InterpolateBgmVolume(0f, 0.5f);
        BottomPanelController.instance.ShowPanel(true, true, false);
        _ingameView.TapCollider.SetActive(true);
        _ingameView.LblStart.gameObject.SetActive(true);
        _ingameView.PanelTop.SetActive(true);
        _ingameView.PanelBottom.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        _audio.play_sfx(SFX.JUDGEMENT);
        iTween.ScaleFrom(_ingameView.LblStart.gameObject, iTween.Hash(
            "scale", new Vector3(.85f, 0.85f, 0.85f),
            "time", .5f,
            "islocal", true,
            "looptype", iTween.LoopType.pingPong)
        );
	}

	/// <summary>
	/// Timeline: wait 0.5 s, fade out and show the intro text, wait 1 s, then show the Next intro
	/// button.
	/// </summary>
	IEnumerator LoadRiddleIntro()
	{
		yield return new WaitForSeconds(.5f);
		_gManager.FadeOut();
		ShowIntroText(true);
		yield return new WaitForSeconds(1f);

		ShowButtonIntro();
	}

	/// <summary>
	/// Both intro exits unhook the button and start ShowStage after 0.5 s; LoadCase also hides the
	/// intro label.
	/// </summary>
	IEnumerator LoadRiddle()
	{
		StartCoroutine(ResetIntro());
		yield return new WaitForSeconds(.5f);
			StartCoroutine(ShowStage());
	}

	IEnumerator LoadCase()
	{
		StartCoroutine(ResetIntro());

		yield return new WaitForSeconds(.5f);

		StartCoroutine(ShowStage());
		_ingameView.LblIntro.gameObject.SetActive(false); 
	}

	/// <summary>
	/// Unsubscribing immediately makes further taps do nothing; the button itself is hidden only
	/// after 0.5 s.
	/// </summary>
	IEnumerator ResetIntro()
	{
		_ingameView.BtnNextIntro.transform.localScale = Vector3.one;

		_ingameView.onClickNextIntro -= OnClickNextIntro;
		yield return new WaitForSeconds(.5f);
		_ingameView.BtnNextIntro.SetActive(false); 
	}

	void ShowButtonIntro()
    {
		// Alpha is set to 0 instantly and then tweened to 1 over 0.3 s, so the button fades in.
		// This subscription is undone by ResetIntro or ShowStage.
		_ingameView.BtnNextIntro.transform.localScale = Vector3.one;
		_ingameView.BtnNextIntro.transform.localPosition = new Vector3(0,_ingameView.BtnNextIntro.transform.localPosition.y);
		TweenAlpha.Begin(_ingameView.BtnNextIntro,0,0);
		_ingameView.BtnNextIntro.SetActive(true);
		_ingameView.onClickNextIntro += OnClickNextIntro;
		TweenAlpha.Begin(_ingameView.BtnNextIntro,0.3f,1);

		iTween.ScaleFrom(_ingameView.BtnNextIntro, iTween.Hash(
			"scale", new Vector3(.8f, 0.8f, 0.8f),
			"time", .5f,
			"islocal", true,
			"looptype", iTween.LoopType.pingPong)
		);
	}

	void ShowIntroText(bool intro)
    {
        // Each call moves keyIndex forward by one, and ActivateStageIntro tests that count.
        _ingameView.LblIntro.text = _csvManager.GetCSVText();
		_ingameView.PanelIntro.transform.localPosition = Vector3.zero;
		_ingameView.LblIntro.alpha = 0;
        _ingameView.PanelIntro.SetActive(true);
		TweenAlpha.Begin(_ingameView.LblIntro.gameObject,0.5f,1);
		_csvManager.keyIndex++;
	}

	/// <summary>
	/// Fades the intro button out over 0.3 s, then shows the board. It calls ShowIntroText again,
	/// which advances keyIndex a second time, and moves the intro panel down to y -435.
	/// </summary>
	IEnumerator ShowStage()
	{
			TweenAlpha.Begin(_ingameView.BtnNextIntro,0.3f,0);
			yield return new WaitForSeconds(.3f);

			_ingameView.BtnNextIntro.SetActive(false);
		_ingameView.onClickNextIntro -= OnClickNextIntro;
		_gManager.FadeOut();
        _audio.PlayIngameSFX(0.3f);
		_audio.InterpolateBgmVolume(0f,0.5f);
		LoadIngame(true);
			Debug.Log("activate stage");

		StartCoroutine(ResetIntro());
		ShowIntroText(false);	
		_ingameView.PanelIntro.transform.localPosition = new Vector3(_ingameView.PanelIntro.transform.localPosition.x,-435f);
	}
	#endregion

	public void ShowWin()
	{
		puzzleSolved = true;

		BottomPanelController.instance.onEndScreen = true;

		// Both coroutines are started by name so that OnUpdate's StopCoroutine calls can stop
		// them.
		if(_gManager.gameMode == GameMode.RIDDLE)
        {
			StartCoroutine("ShowEndScreen");
		} else {
			StartCoroutine("AnimateStamp");
		}
	}

	/// <summary>
	/// Timeline: 1.5 s wait, the stamp shrinks from 5x over 0.2 s, the sound plays, then a 1.8 s
	/// skippable window, then the end screen, about 3.5 s in all.
	/// </summary>
	IEnumerator AnimateStamp() {
		BottomPanelController.instance.ShowPanel(false,false,true);

		yield return new WaitForSeconds(1.5f);
		_ingameView.stamp.SetActive(true);
		iTween.ScaleFrom(_ingameView.stamp,iTween.Hash(
			"scale",new Vector3(5f,5f,5f),
			"islocal",true,
			"time",0.2f,
			"easetype", iTween.EaseType.easeInQuart)
		);					
		
		yield return new WaitForSeconds(0.2f);
		_audio.play_sfx(SFX.STAMP);	
		onStamp = true;
		BottomPanelController.instance.onEndScreen = true;

		yield return new WaitForSeconds(1.8f);
		onStamp = false;
		StartCoroutine("ShowEndScreen");
	}

    IEnumerator ShowEndScreen()
    {
        // Undo is unhooked first, so the solved board cannot be rolled back during the 1 s wait.
        RemoveUndoListener();

        if(_gManager.gameMode  == GameMode.QUOTES)
            ClueManager.instance.UnpinAllClues();
		
		// With exactly 4 suspects the panel is moved to y 50.
		if (_gManager.GetSuspectCount() == 4) {
			_ingameView.suspectPanel.transform.localPosition = new Vector3 (0, 50);
		}

        yield return new WaitForSeconds(1f);

        #region DisableObj
        _ingameView.LblSuspects.gameObject.SetActive(false);
        _ingameView.LblUncover.gameObject.SetActive(false);
        // Layer 10 applies only while the result is showing; ResetEndScreen puts the panel back on
        // layer 5.
        _ingameView.PanelPopup.gameObject.layer = 10;
		_ingameView.StoryBG.SetActive(true);
		_ingameView.StoryBG.transform.localScale = Vector3.one;
		TweenAlpha.Begin(_ingameView.StoryBG,0.5f,1f);
		#endregion

        #region RESULT
        if (_gManager.gameMode == GameMode.RIDDLE)
        {
			// Saves currentStage + 1 as cleared and unlocks currentStage + 2; for example,
			// currentStage 0 (shown as Riddle 1) clears 1 and unlocks 2.
			SavedDataManager.UnlockNextStage(_gManager.gameMode,_gManager.currentStageMode, _gManager.currentStage + 2);
			SavedDataManager.instance.SaveClearStages(_gManager.gameMode,_gManager.currentStageMode ,_gManager.currentStage + 1);
			_ingameView.LblMurderer.gameObject.SetActive(false);
			StartCoroutine("RiddleResult");
        }			
        else
        {
			// QUOTES: brings the music back to 0.5, shows the murder tutorial, fades the stage
			// label, then re-pins all clues, disables the stage controller and hides undo.
			_audio.StopIngameSFX();
			_audio.InterpolateBgmVolume(0.5f,0.5f);
			BottomPanelController.instance.ShowPanel(true,false,true);
			_clueManager.ShowMurderTut();
			_audio.play_sfx(SFX.JUDGEMENT);
			TweenAlpha.Begin(_ingameView.LblStage.gameObject,0.3f,0);
			yield return new WaitForSeconds(0.3f);
			ClueManager.instance.PinAllClues();
			StageController.instance.OnDisable();
			_ingameView.BtnUndo.SetActive(false);
		}
        #endregion
    }

	public void ShowTrialResult() {
		StartCoroutine ("TrialResult");
	}

	/// <summary>
	/// Needs ClueManager.selectedSuspect to be set. The sprite and label use the suspect
	/// GameObject's name, and that name is compared with ClueManager.murderer.
	/// </summary>
	public IEnumerator TrialResult() {
		Suspect suspect = _clueManager.selectedSuspect.GetComponent<Suspect>();

		_ingameView.spMurderer.spriteName = suspect.name;
		_ingameView.LblSName.text = "The " + suspect.name;

		yield return new WaitForSeconds(0.1f);
		TweenAlpha.Begin(_ingameView.JudgePopObject,0.2f,1);
		iTween.PunchScale(_ingameView.JudgePopObject,iTween.Hash(
			"amount",new Vector3(0.4f,0.4f,0.4f),
			"time",0.7f,
			"islocal",true));

		_ingameView.Holder.SetActive(false);
		_ingameView.JudgePopObject.SetActive(true);

		if(suspect.name == ClueManager.instance.murderer)
        {
		// A correct accusation saves progress exactly as a riddle win does, then drops the prison
		// sprite from y 320 and shows Next and share. A wrong one shows Restart and Skip.
		SavedDataManager.UnlockNextStage(_gManager.gameMode, _gManager.currentStageMode, _gManager.currentStage + 2);
		SavedDataManager.instance.SaveClearStages(_gManager.gameMode, _gManager.currentStageMode, _gManager.currentStage + 1);
			ShowTextResult(true);
			_audio.InterpolateBgmVolume(0f,0.5f);
			_audio.PlayIngameSFX(0.1f);
			_audio.play_sfx(SFX.SUSPECT_RIGHT);				
			_audio.play_sfx(SFX.CAPTURED);

            yield return new WaitForSeconds(.5f);
            // animate prison
            _ingameView.spPrison.SetActive(true);
			_audio.play_sfx(SFX.PRISON);
			iTween.MoveFrom(_ingameView.spPrison,iTween.Hash(
				"y",320f,
				"time",0.3f,
				"islocal",true,
				"easetype", iTween.EaseType.easeInQuart)
			);

			yield return new WaitForSeconds(.5f);
			SetActiveButtonResult(true);
		}

		else
		{
			ShowTextResult(false);
			_audio.play_sfx(SFX.BUSTED);
            yield return new WaitForSeconds(.5f);
			SetActiveButtonResult(false);
		}
	}

	public void ShowTextResult(bool success)
	{
		if(success)
		{
			_ingameView.LblSuspect.text = "Guilty as charged!";		
		} else {
			_ingameView.LblSuspect.text = "You've accused the wrong person!";
		}
	}

    /// <summary>
    /// Builds the riddle-and-answer label, pops the panel, and waits for the whole star animation.
    /// </summary>
    public IEnumerator RiddleResult()
	{
		SetRiddle();
		TweenAlpha.Begin(_ingameView.RiddlePopObj,0.2f,1);
		_ingameView.RiddlePopObj.SetActive(true);
		iTween.PunchScale(_ingameView.RiddlePopObj,iTween.Hash(
			"amount",new Vector3(0.4f,0.4f,0.4f),
			"time",0.7f,
			"islocal",true));

		yield return StartCoroutine("AnimateStar");
	}

    void SetRiddle()
    {
		_ingameView.PanelIntro.SetActive(false);
        _ingameView.LblRiddle.text = _csvManager.GetRiddles()+ "\nAnswer:" + _csvManager.GetRiddleAnswers();
        _ingameView.LblRiddle.gameObject.SetActive(true);
		TweenAlpha.Begin(_ingameView.LblRiddle.gameObject,0.5f,1);
		iTween.ScaleFrom(_ingameView.LblRiddle.gameObject,iTween.Hash(
			"scale",new Vector3(1.5f,1.5f,1.5f),
			"time",0.5f,
			"islocal",true,
			"easetype", iTween.EaseType.easeOutExpo)
		);
    }

	/// <summary>
	/// After 0.5 s, stars appear 0.1 s apart. Counter 3 shows Stars[5] and counter 5 shows
	/// Stars[3]; every other counter shows its own index, so six stars appear in the order 0, 1, 2,
	/// 5, 4, 3. Each star needs a ParticleSystem on its first child.
	/// </summary>
	IEnumerator AnimateStar()
    {
		yield return new WaitForSeconds(0.5f);
		_audio.play_sfx(SFX.STARS);
		int starCounter = 0;
		while (starCounter < _ingameView.Stars.Count)
        {
			if(starCounter == 3) {
				_ingameView.Stars[5].SetActive(true);
				iTween.PunchScale(_ingameView.Stars[5], iTween.Hash("amount", new Vector3(1f, 1f, 1f), "time", 0.5f, "islocal", true));
				ParticleSystem ps = _ingameView.Stars[5].transform.GetChild(0).GetComponent<ParticleSystem>();
				ps.Play();
				yield return new WaitForSeconds(0.1f);
			}
			else if(starCounter == 5) {
				_ingameView.Stars[3].SetActive(true);
 				iTween.PunchScale(_ingameView.Stars[3], iTween.Hash("amount", new Vector3(1f, 1f, 1f), "time", 0.5f, "islocal", true));
				ParticleSystem ps = _ingameView.Stars[3].transform.GetChild(0).GetComponent<ParticleSystem>();
				ps.Play();
 				yield return new WaitForSeconds(0.1f);
			}
			else if(starCounter != 3 || starCounter != 5)
			{
				_ingameView.Stars[starCounter].SetActive(true);
                iTween.PunchScale(_ingameView.Stars[starCounter], iTween.Hash("amount", new Vector3(1f, 1f, 1f), "time", 0.5f, "islocal", true));
				ParticleSystem ps = _ingameView.Stars[starCounter].transform.GetChild(0).GetComponent<ParticleSystem>();
				ps.Play();
				yield return new WaitForSeconds(0.1f);
			}
			starCounter++;
        }

		SetActiveButtonResult(true);
	}

	/// <summary>
	/// The Solve button path. ShowEndScreen runs here as a nested coroutine that was not started by
	/// name, so OnUpdate's StopCoroutine("ShowEndScreen") does not stop it.
	/// </summary>
	IEnumerator AnimateWin()
	{
		yield return new WaitForSeconds(1.5f);
		_ingameView.StoryBG.SetActive(false);
        _audio.PlayWin(); 
		yield return StartCoroutine(ShowEndScreen());
	}

    /// <summary>
    /// Skip is hidden whatever the status value is.
    /// </summary>
    void SetActiveButtonsInGame(bool status)
    {
			_ingameView.BtnMenu.SetActive(status);
		_ingameView.BtnUndo.SetActive(status);
		_ingameView.BtnSolve.SetActive(status);
		_ingameView.BtnSkip.SetActive(false);
    }

    /// <summary>
    /// success shows Next and share; failure shows Restart and Skip. Alpha is forced to 0 before
    /// activation and then tweened to 1 over 0.2 s.
    /// </summary>
    void SetActiveButtonResult(bool success)
	{
		Debug.Log("SetActiveButtonResult");
		if(success) {

			_ingameView.BtnNext.transform.localScale = Vector3.one;
			TweenAlpha.Begin(_ingameView.BtnNext,0f,0f);
			TweenAlpha.Begin(_ingameView.BtnFBShare,0f,0f);
			_ingameView.BtnNext.SetActive(true);
			_ingameView.BtnFBShare.SetActive(true);
			TweenAlpha.Begin(_ingameView.BtnNext,0.2f,1);
			TweenAlpha.Begin(_ingameView.BtnFBShare,0.2f,1);
			TweenScaleFrom (_ingameView.BtnNext);

		} else {

			_ingameView.BtnRestart.transform.localScale = Vector3.one;
			TweenAlpha.Begin(_ingameView.BtnRestart,0f,0f);
			TweenAlpha.Begin(_ingameView.BtnSkip,0,0);
			_ingameView.BtnRestart.SetActive(true);				
			_ingameView.BtnSkip.SetActive(true);
			TweenAlpha.Begin(_ingameView.BtnRestart,0.2f,1);
			TweenAlpha.Begin(_ingameView.BtnSkip,0.2f,1);
			TweenScaleFrom (_ingameView.BtnRestart);
		}
	}

	/// <summary>
	/// The ping-pong loop runs until iTween.Stop; ResetEndScreen stops it on BtnNext and
	/// BtnRestart.
	/// </summary>
	void TweenScaleFrom(GameObject go) {
		iTween.ScaleFrom(go, iTween.Hash(
			"scale", new Vector3(0.7f, 0.7f, 0.7f),
			"time", .4f,
			"islocal", true,
			"looptype", iTween.LoopType.pingPong)
		);
	}

	/// <summary>
	/// A single 0.5 s punch that does not loop.
	/// </summary>
	void TweenPunchScale(GameObject go) {
		iTween.PunchScale(go, iTween.Hash(
			"amount", new Vector3(.5f, .5f, .5f),
			"time", .5f,
			"islocal", true)
		);
	}

    /// <summary>
    /// Draws a random popup from the top pool and sets its text to "The &lt;owner&gt;
    /// &lt;clue&gt;". For example, "Butler" and "was in the kitchen" give "The Butler was in the
    /// kitchen". The popup is recorded with the clue so UpdateCluePopup can return it to the pool
    /// later.
    /// </summary>
    public void DisplayClue(string clueOwner, string clue, Color clueColor, Vector3 pos, float delay = 0.15f)
    {
		GameObject popText = GetPopupClue(pos);
        _cluePopup = popText;
		_cluePopup.GetComponent<PopupClue> ().SetClue ("The " + clueOwner + " " + clue);

		_cluePopup.SetActive (true);
			
        _clueManager.SaveCollectedClue(clueOwner, clue, popText);		
		UpdateGatheredLeads();
    }

		/// <summary>
		/// The pool must not be empty: Random.Range(0, 0) returns 0, and indexing an empty list
		/// throws.
		/// </summary>
		GameObject GetPopupClue(Vector3 pos) {
		int rand = UnityEngine.Random.Range(0, topPopup.Count);

		GameObject popup = topPopup[rand];
		topPopup.RemoveAt(rand);

        return popup;
	}

	GameObject GetTopClue() {
		Debug.Log("GetTopClue");
		int rand = UnityEngine.Random.Range(0, topPopup.Count);

		GameObject popup = topPopup[rand];
		topPopup.RemoveAt(rand);

		Debug.Log(topPopup.Count);
		return popup;
	}

	/// <summary>
	/// Works like GetTopClue but draws from the bottom pool.
	/// </summary>
	GameObject GetBottomClue() {
		Debug.Log("GetBottomClue");
		int rand = UnityEngine.Random.Range(0, bottomPopup.Count);

		GameObject popup = bottomPopup[rand];
		bottomPopup.RemoveAt(rand);

		Debug.Log(bottomPopup.Count);
		return popup;
	}

	/// <summary>
	/// Hides every popup that ClueManager tracks, in both pools.
	/// </summary>
	void DisablePopups() {
		for (int i = 0; i < _clueManager.allpopupGO.Count; i++) {
			_clueManager.allpopupGO [i].SetActive (false);
		}
	}

	public void UpdateGatheredLeads()
	{
		_ingameView.LblNoteText.text = _clueManager.GetLeadsGathered();
	}

	/// <summary>
	/// Unpins the popup and returns it to the top pool, so DisplayClue can draw it again.
	/// </summary>
	public void UpdateCluePopup(GameObject cluePopup) {
		cluePopup.GetComponent<PopupClue>().UnpinClue ();

		topPopup.Add (cluePopup);
	}

    void OnClickSkip (GameObject go)
    {
        Debug.Log("Skip ");
        _audio.PlayBtnSound();
        RemoveGUIListeners();
        // Listeners stay off while the ad offer is open; AdsResult handles both answers.
        PopUpPanelController.CreatePopUp(AdsResult,PopUpType.Type_Ads,ButtonType.ButtonType_Options);
    }

	void OnClickSolve(GameObject go) {
		Debug.Log("OnClickSolve ");
		StartCoroutine(AnimateWin());
	}

    void AdsResult(bool yes)
    {
        Debug.Log("AdsResult");
        if (yes)
        {          
			SocialGameManager.instance.ShowAds(AdsClose);
        }
        else
        {
            AddGUIListeners();
        }
    }

    public void AdsClose(string resultString)
    {
        Debug.Log("AdsClose");
        AddGUIListeners();

        // Both "Finished" and "Skipped" count as watched: the stage after next is unlocked, then
        // OnClickNext advances and loads. "Failed" shows a network popup, and any other result
        // only restores the listeners.
        if (resultString == "Finished" || resultString == "Skipped")
		{

			SavedDataManager.UnlockNextStage(_gManager.gameMode,_gManager.currentStageMode, _gManager.currentStage + 2);
            OnClickNext(gameObject);
        }
        else if (resultString == "Failed")
        {
			OKPopPanelController.CreatePopUp("Failed to connect with the network.\n\n Please try again later.", CloseConnectionPopUp);
        }
    }

	/// <summary>
	/// Callback for ads whose outcome changes nothing: the undo, next and restart ads.
	/// </summary>
	public void IgnoreAdResult(string resultString)
	{
	}

	public void CloseConnectionPopUp(bool yes)
	{
		if(yes)
			Debug.Log ("POP");
	}

	public void ShowPopFirstBlock() {
		OKPopPanelController.CreatePopUp("Yellow Dots should be moved first!", OnFirstBlockCallback);
	}
	public void OnFirstBlockCallback(bool yes)
	{
		if(yes)
			Debug.Log ("POP firstblock popup");
	}

	public void ShowPopUpSuspect() {
		PopUpPanelController.CreatePopUp (ShowPopUpSuspectCallback, PopUpType.Type_Trial, ButtonType.ButtonType_Options);
	}

	public void ShowPopUpSuspectCallback(bool result) {
		if (result) {
			ShowTrialResult ();
		} else {

		}
	}

	void OnClickNotes (GameObject go){
		Debug.Log ("OnClickNotes");
		// The notes text is refreshed on every click, including the click that closes the panel;
		// visibility is toggled only through alpha.
		UILabel lblNotes = _ingameView.MurderNotes.transform.FindChild("LblClue").GetComponent<UILabel>();
		lblNotes.text = ClueManager.instance.GetMurderClues();
		if (!isNoteOpened) {
			TweenAlpha.Begin (_ingameView.MurderNotes, 0.2f, 1);
			isNoteOpened = true;
		} else {
			TweenAlpha.Begin (_ingameView.MurderNotes, 0.2f, 0);
			isNoteOpened = false;
		}
	}

		void ResetEndScreen()
        {          
			// Returns every end-screen element to its pre-result state. It runs through
			// LoadIngame(false) on Next, Restart and the menu exit, and it also clears the
			// selected suspect and hides all stars.
			_ingameView.LblResult.transform.localScale = Vector3.one;
			_ingameView.BtnNext.transform.localScale = Vector3.one;
			_ingameView.suspectPanel.transform.localPosition = Vector3.one;
			_ingameView.PanelPopup.gameObject.layer = 5;
            _ingameView.LblIntro.alpha = 0;
            _ingameView.LblRiddle.alpha = 0;
            _ingameView.LblFinished.alpha = 0;
            _ingameView.LblCurrMove.alpha = 0;
            _ingameView.LblBestMove.alpha = 0;
			_ingameView.LblNoteText.text = string.Empty;
			_ingameView.LblUncover.text = string.Empty;

            // Tween Stuff
			iTween.Stop(_ingameView.BtnNext);
			iTween.Stop(_ingameView.BtnSolve);
			iTween.Stop(_ingameView.BtnRestart);
			iTween.Stop(_ingameView.LblStart.gameObject);
			iTween.Stop (_ingameView.notGuilty);
			_ingameView.notGuilty.transform.localScale = Vector3.one;
			_ingameView.LblStart.transform.localScale = Vector3.one;
			_ingameView.BtnNext.transform.localScale = Vector3.one;
			_ingameView.BtnSolve.transform.localScale = Vector3.one;
			_ingameView.BtnRestart.transform.localScale = Vector3.one;
			_ingameView.PanelIntro.transform.localPosition = Vector3.zero;

			TweenAlpha.Begin(_ingameView.ImgOverlay,0.2f,0);
			TweenAlpha.Begin(_ingameView.StoryBG,0.2f,0);
			TweenAlpha.Begin(_ingameView.JudgePopObject,0,0);
			TweenAlpha.Begin(_ingameView.RiddlePopObj,0,0);
			TweenAlpha.Begin(_ingameView.MurderNotes,0.2f,0);

			TweenAlpha.Begin(_ingameView.LblStage.gameObject,0,1);
			_ingameView.notGuilty.SetActive(false);
			_ingameView.BtnNext.SetActive(false);
			_ingameView.BtnFBShare.SetActive(false);
			_ingameView.BtnRestart.SetActive(false);
			_ingameView.BtnSkip.SetActive(false);
			_ingameView.LblResult.gameObject.SetActive(false);
			_ingameView.LblFinished.gameObject.SetActive(false);
			_ingameView.spPrison.SetActive(false);
			_ingameView.Holder.SetActive(true);
			_ingameView.LblStart.gameObject.SetActive(false);

			_ingameView.LblSuspects.gameObject.SetActive(true);
			_ingameView.LblUncover.gameObject.SetActive(true);
			_ingameView.LblMurderer.gameObject.SetActive(true);
			_ingameView.BtnUndo.SetActive(true);
			_ingameView.stamp.SetActive(false);
			puzzleSolved = false;

			_clueManager.selectedSuspect = null;
			_clueManager.ResetSuspects();
			for (int i = 0; i < _ingameView.Stars.Count; i++)
            {
                _ingameView.Stars[i].SetActive(false);
            }
        }
}
