/*
 * Drives the stage-select screen: a chapter menu whose buttons open scrolling pages of stage
 * buttons, plus a settings flyout and the way into multiplayer. OnStart creates the view and then,
 * over three frames, builds the stage pages, attaches the view's click delegates and shows the
 * chapter menu. Choosing a chapter slides in its pages and pops the items in along diagonals.
 * Playing a stage shrinks them, fades and pushes a game state, and OnEnable re-attaches listeners
 * and replays the animation when this state is active again. isAnimating, inStages and the
 * per-frame page tracking in UpdateEllipseColor are shared by most handlers, and the
 * received-puzzle pages are rebuilt step by step whenever EVENT_RANDOM_UPDATE fires.
 */
using System;
using Com.EpixCode.Util.Events;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageSelectState : BasicGameState
{
	/// <summary>
	/// Set in Awake to the most recent instance, giving other code a static handle to this state.
	/// </summary>
	public static StageSelectState instance;
    public StageSelectView _stageSelectView;
    private Game _game;
    private GameManager _gManager;

    /// <summary>
    /// True while a chapter's stage pages are showing. OnEnable uses it to rebuild that view when
    /// play returns here, and OnClickBack returns to the chapter list only when it is set.
    /// </summary>
    private bool inStages = false;
    /// <summary>
    /// Set by OnClickMultiplayer so the next OnEnable re-attaches the listeners it removed and
    /// restores the chapter buttons. OnEnable clears it again.
    /// </summary>
    private bool inMultiplayer = false;
    /// <summary>
    /// True while items are popping in or shrinking. OnClickPlay, OnClickChapter and OnClickBack
    /// ignore clicks while it is set, and LoadBackStageSelect waits for it to clear.
    /// </summary>
    private bool isAnimating = false;

    /// <summary>
    /// The scroll view whose first child UIPanel UpdateEllipseColor reads every frame. This is the
    /// chapter list, or a chapter's pages once LoadStagesButton runs.
    /// </summary>
    private GameObject activeScrollPanel;
    private GameObject activeUIGrid;
    private static_audiomanager _audio;
    private UIPanel activePanel;
    /// <summary>
    /// Page under the current scroll offset, set by UpdateEllipseColor and clamped to 0–5.
    /// AddStageItems reads it to choose the page to animate.
    /// </summary>
    private int pageIndex;
    public int cachedPageIndex;
    private int cachedIndex;
    /// <summary>
    /// Clip offset x from the last change, compared each frame to tell which way the view is
    /// scrolling.
    /// </summary>
    private float cachedClip;

    /// <summary>
    /// Received-puzzle count at the end of the last AddSavedStages pass. Together with
    /// setReceivedStartingCount, it lets a refresh create only the items past this count.
    /// </summary>
    private int currentReceivedPuzzleCount;
    /// <summary>
    /// First page index the next AddSavedStages pass visits: the last partly filled page, or one
    /// past the last full page.
    /// </summary>
    private int currentStageGridCount;
    /// <summary>
    /// Page most recently instantiated by AddSavedStages. CreateStages is called on it.
    /// </summary>
    private GameObject stageGrid;
    /// <summary>
    /// When true, the first page visited by AddSavedStages starts at currentReceivedPuzzleCount
    /// instead of page index × 25. It is cleared after that page.
    /// </summary>
    private bool setReceivedStartingCount = true;
    /// <summary>
    /// Whether the settings flyout is out. OnClickSettings uses it to choose between showing and
    /// hiding.
    /// </summary>
    private bool isSettingsClicked;

	void Awake()
	{
		instance = this;
	}

    /// <summary>
    /// Does nothing while isAnimating is set.
    /// </summary>
    void OnEnable()
    {
        // add listeners

        if(!isAnimating)
        {
            // Return to a stage page: fade the overlay out, pop the page's items back in, and
            // re-attach the play and settings listeners that OnClickPlay removed. It also makes
            // the back button live and brings the BGM, which OnClickPlay faded to silence, back to
            // full volume over 0.5 s.
            if(inStages)
            {
                Debug.Log("AddGUIListeners add inStages ");
                GameManager.instance.FadeOut();
                for (int i = 0; i < _stageSelectView.ItemList.Count; i++)
                {
                    _stageSelectView.ItemList[i].transform.localScale = Vector3.one;
                }

                StartCoroutine(AnimateStagesBtn());

                AddGUIListeners();
                SetBtnBackListener(true);
                _audio.StopIngameSFX();
                _audio.InterpolateBgmVolume(1f, 0.5f);

                GameManager.instance.inGame = true;
                UpdateClearedStages();
                // When currentStage is 25 outside RANDOM mode, the page scrolls one page (640
                // units) further by SpringPanel and an ad is shown. Example: clipOffset.x of 640
                // gives a target of -1280. The clamp to [-3200, 0] keeps the target within six
                // pages, 0 to 5 × 640.
                if(_gManager.currentStage == 25 && !(_gManager.gameMode == GameMode.RANDOM))
                {
                    activePanel.GetComponent<SpringPanel>().enabled = true;
                    float target = -(activePanel.clipOffset.x + 640);
                    target = Mathf.Clamp(target, -3200f, 0f);
                    activePanel.GetComponent<SpringPanel>().target = new Vector3(target, 0f, 0f);
                    SocialGameManager.instance.ShowAds(IgnoreAdResult);
                }
            }
                
            // Return from the multiplayer state: the listeners removed by OnClickMultiplayer are
            // re-attached and the chapter buttons restored.
            if(inMultiplayer)
            {
                Debug.Log("AddGUIListeners add multiplayer ");
                AddGUIListeners();
                SetBtnBackListener(false);
                inMultiplayer = false;
            }
        }
    }
    void OnDisable()
    {
        // Pushing a state deactivates this one and stops its animation coroutines, which would
        // otherwise leave isAnimating set and the stage list ignoring clicks on return.
        isAnimating = false;
    }

    /// <summary>
    /// Callback handed to ShowAds in OnEnable. The status string is not acted on.
    /// </summary>
    void IgnoreAdResult (string status){

    }
    /// <summary>
    /// The view must exist before Init casts it into _stageSelectView.
    /// </summary>
    public override void OnStart()
    {
        view = StageSelectView.Create();

        Init();

        base.OnStart();
    }

    /// <summary>
    /// UpdateEllipseColor runs every frame so the page dots and pageIndex follow the scroll.
    /// </summary>
    public override void OnUpdate()
    {
        UpdateEllipseColor();

        // The back key does what the back button does, and nothing while the button is detached.
        if(Input.GetKeyDown(KeyCode.Escape) && _stageSelectView.onClickBack != null)
        {
            _stageSelectView.onClickBack(null);
        }
    }

    /// <summary>
    /// Detaches the play, load-stage and settings listeners. The chapter, multiplayer and back
    /// listeners stay as SetBtnBackListener last left them.
    /// </summary>
    public override void OnEnd()
    {
        RemoveGUIListeners();
        base.OnEnd();
    }

    /// <summary>
    /// Caches the audio manager, the typed view and the Game singleton, then defers the rest to
    /// InitInstance.
    /// </summary>
    private void Init()
    {
    	_audio = static_audiomanager.getInstance;
        _stageSelectView = this.view as StageSelectView;
        _game = MonoSingleton<Game>.instance;
            
        StartCoroutine(InitInstance());
    }

    /// <summary>
    /// Each yield waits one frame. GameManager.instance is read only after the first wait,
    /// listeners are attached a frame after the stage pages are instantiated, and the chapter list
    /// is shown a frame after that.
    /// </summary>
    private IEnumerator InitInstance()
    {
        yield return null;
        _gManager = GameManager.instance;

        // EVENT_RANDOM_UPDATE rebuilds the received-puzzle pages through UpdateRandomStages and
        // ResetRandomStages.
        EventExtension.AddGlobalEventListener(this,"EVENT_PUZZLE_UPDATE", UpdateMyPuzzleTable, 1);
       
        EventExtension.AddGlobalEventListener(this,"EVENT_RANDOM_UPDATE", UpdateRandomStages, 1);

        AddAllStageButtons();

        yield return null;

        AddStagesListener();
        SetBtnBackListener(false);
        AddGUIListeners();

        yield return null;

        LoadStageSelect();
    }

    /// <summary>
    /// Resets the step counters so the received pages are built from zero. It then builds 6 quote
    /// pages, 3 riddle pages and as many received pages as the saved count needs.
    /// </summary>
    private void AddAllStageButtons()
    {
        currentReceivedPuzzleCount = 0;
        currentStageGridCount = 0;
        //Loops the instantiation of stages
        AddStageButtons(_stageSelectView.QuotesGrid.transform, 6, 0); //0 = Quotes
        AddStageButtons(_stageSelectView.RiddleGrid.transform, 3, 1); //1 = Riddle
        AddSavedStages(_stageSelectView.RandomGrid.transform, 3); //3 = Random
    }

    private void AddStagesListener()
    {
        _stageSelectView.AddListener(_stageSelectView.QuotesGrid.transform, 6, 1);
        _stageSelectView.AddListener(_stageSelectView.RiddleGrid.transform, 3, 0);
        _stageSelectView.AddListener(_stageSelectView.RandomGrid.transform, 1, 3);
        _stageSelectView.AddScrollListener();
    }

    /// <summary>
    /// Subscribing twice makes a handler run twice per click. OnClickPlay and OnClickMultiplayer
    /// therefore detach these before leaving, and OnEnable re-attaches them on return.
    /// </summary>
    private void AddGUIListeners()
    {
        _stageSelectView.onClickPlay += OnClickPlay;
        _stageSelectView.onClickLoadStage += OnClickLoadStage;

        _stageSelectView.onClickSettings += OnClickSettings;
    }

    private void RemoveGUIListeners()
    {
        _stageSelectView.onClickPlay -= OnClickPlay;
        _stageSelectView.onClickLoadStage -= OnClickLoadStage;

        _stageSelectView.onClickSettings -= OnClickSettings;
    }

    private void SetBtnBackListener(bool enabled)
    {
        // true means a stage list is showing: the back button is live and the chapter and
        // multiplayer buttons are detached. false restores the chapter menu. Returns call it with
        // their listeners still attached, so each is removed before it is added: attached once.
        if(enabled)
        {
            _stageSelectView.onClickChapter -= OnClickChapter;
            _stageSelectView.onClickMultiplayer -= OnClickMultiplayer;
            _stageSelectView.onClickBack -= OnClickBack;
            _stageSelectView.onClickBack += OnClickBack;
        }
        else
        {
            _stageSelectView.onClickChapter -= OnClickChapter;
            _stageSelectView.onClickMultiplayer -= OnClickMultiplayer;
            _stageSelectView.onClickChapter += OnClickChapter;
            _stageSelectView.onClickMultiplayer += OnClickMultiplayer;
            _stageSelectView.onClickBack -= OnClickBack;
        }
    }

    /// <summary>
    /// Shows the chapter list again through LoadStageSelect.
    /// </summary>
    private void OnClickLoadStage(GameObject go)
    {
        LoadStageSelect();
    }

    /// <summary>
    /// Detaches the play and settings listeners, sets game mode -1, asks for 3x3 thumbnails and
    /// sets inMultiplayer so OnEnable restores everything on return. Also called with null from
    /// OnClickChapter; go is not read. Invoke finds LoadYourPuzzle by name, 0.3 s after the fade
    /// starts.
    /// </summary>
    private void OnClickMultiplayer(GameObject go)
    {
        static_audiomanager.getInstance.PlayBtnSound();
        RemoveGUIListeners();

        GameManager.instance.SetGameMode( -1);
        CreatePuzzleManager.instance.selectedRow = 3; //Display 3x3 thumnail
        inMultiplayer = true;

        GameManager.instance.FadeIn(0.5f);
        Invoke("LoadYourPuzzle", 0.3f);
    }
    
    /// <summary>
    /// go.name must be "mode_stage" with integer parts. For example, "0_7" gives mode 0 and
    /// one-based stage 7, stored as currentStage 6. A name without an underscore or with
    /// non-numeric parts makes the index or int.Parse throw.
    /// </summary>
    private void OnClickPlay(GameObject go)
    {
		if(isAnimating) return;
        _audio.PlayBtnSound();
        var nameParts = go.name.Split('_');
        var mode = int.Parse(nameParts[0]);
        int stage = int.Parse(nameParts[1]);

        _gManager.currentStage = (stage - 1);
        _gManager.currentStageMode = mode;

        // The new mark is cleared by zero-based index, the same index UpdateClearedStages checks.
        if(_gManager.gameMode == GameMode.RANDOM)
        {
            SavedDataManager.ClearNewReceived(_gManager.currentStage);
        }
			
        // MY_PUZZLE and RANDOM stages skip the lock check. In both branches the fade starts at 0.5
        // s and the push at 0.8 s, so the shrink animation is under way first. A locked stage in
        // the other modes falls through: only the button sound plays and the listeners stay
        // attached.
        if(_gManager.gameMode == GameMode.MY_PUZZLE || _gManager.gameMode == GameMode.RANDOM)
        {
            RemoveGUIListeners();
            StartCoroutine(AnimateReverseStageItems());
            Invoke("LoadMyPuzzle", 0.8f);
            Invoke("FadeIn", 0.5f);

            _audio.play_sfx(SFX.STAGE_PLAY);
        }
        else if(!SavedDataManager.StageIsLocked(_gManager.gameMode, _gManager.currentStageMode, stage))
        {
            RemoveGUIListeners();
            // LoadStage takes the one-based stage, unlike currentStage. The BGM then fades to
            // silence over 0.5 s, and OnEnable restores it.
            _gManager.LoadStage(stage);
            StartCoroutine(AnimateReverseStageItems());
            Invoke("LoadIngame", 0.8f);
            Invoke("FadeIn", 0.5f);

            _audio.play_sfx(SFX.STAGE_PLAY);
            _audio.InterpolateBgmVolume(0f, 0.5f);
        }
        
    }

    /// <summary>
    /// Wrapper so Invoke can call the fade by name after a delay.
    /// </summary>
    private void FadeIn()
    {
        _gManager.FadeIn(0.5f);
    }

    /// <summary>
    /// go.name is the chapter number, and int.Parse throws on a non-numeric name.
    /// SetBtnBackListener(true) runs before the switch, so chapters that jump to multiplayer leave
    /// back live until OnEnable's inMultiplayer branch restores the chapter buttons. A number
    /// outside the cases keeps the previous activeScrollPanel and activeUIGrid.
    /// </summary>
    private void OnClickChapter(GameObject go)
    {
		if(isAnimating) return;
        _audio.PlayBtnSound();
        SetBtnBackListener(true);

        // Drops the previous page's items. AddStageItems refills the list from the newly chosen
        // grid.
        _stageSelectView.ItemList.Clear();
        _gManager.currentModeNum = int.Parse(go.name);

        _gManager.SetGameMode(_gManager.currentModeNum);
        switch(go.name)
        {
            case "0" :
                activeScrollPanel = _stageSelectView.QuotesView;
                activeUIGrid = _stageSelectView.QuotesGrid;
                break;
			case "1" :
                activeScrollPanel = _stageSelectView.RiddleView;
                activeUIGrid = _stageSelectView.RiddleGrid;
                break;
            case "2" :
                OnClickMultiplayer(null);
                return;
            // Random also wires the find button or opens the lobby, through InitRandomStage.
            case "3" :
                activeScrollPanel = _stageSelectView.RandomView;
                activeUIGrid = _stageSelectView.RandomGrid;

                InitRandomStage();
                break;
			case "4" :
                OnClickMultiplayer(null);
                return;
        }

        StartCoroutine(LoadStagesButton(activeScrollPanel, activeUIGrid));
    }

    private void OnClickBack(GameObject go)
    {
        if(isAnimating) return;

		_audio.play_sfx(SFX.BUTTONS);
		_audio.play_sfx(SFX.STAGES_BACK);
        Debug.Log("OnclickBack >>>>");

        // The logo snaps to transparent and then fades to 0.6 alpha over 0.5 s.
        TweenAlpha.Begin(_stageSelectView.ImgLogo, 0f, 0f);
        TweenAlpha.Begin(_stageSelectView.ImgLogo, 0.5f, 0.6f);
        SetBtnBackListener(false); 
        static_audiomanager.getInstance.PlayBtnSound();
        // This test is true for every mode except MY_PUZZLE, so only MY_PUZZLE skips the shrink
        // animation.
        if(_gManager.gameMode != GameMode.MY_PUZZLE || _gManager.gameMode == GameMode.RANDOM) 
        {
            StartCoroutine(AnimateReverseStageItems());
        }

        // LoadBackStageSelect waits until AnimateReverseStageItems clears isAnimating, so the
        // chapter list fades in only after the items have shrunk.
        if (inStages) StartCoroutine(LoadBackStageSelect());
    }

    /// <summary>
    /// The three buttons are activated on each click, and the flyout toggles on isSettingsClicked.
    /// The coroutines are started by name because StopCoroutine(string) only stops coroutines
    /// started that way.
    /// </summary>
    private void OnClickSettings(GameObject go)
    {
        Debug.Log("OnClickSettings");
        _stageSelectView.BtnSFX.SetActive(true);
        _stageSelectView.BtnBgm.SetActive(true);
        _stageSelectView.BtnData.SetActive(true);
		static_audiomanager.getInstance.PlayBtnSound();

        if(!isSettingsClicked)
        {
            StopCoroutine("HideSettings");
            StartCoroutine("ShowSettings");
        }
        else
        {
            StopCoroutine("HideSettings");
            StartCoroutine("HideSettings");
        }
    }

    /// <summary>
    /// Snaps the buttons to full alpha and slides them out to x -60, -110 and -160. After 5 s it
    /// detaches the settings button and starts HideSettings. A manual hide stops this coroutine
    /// first, so the timer never fires after it.
    /// </summary>
    private IEnumerator ShowSettings()
    {
        _stageSelectView.onClickSFX += OnClickSFX;
        _stageSelectView.onClickBGM += OnClickBGM;
        _stageSelectView.onClickData += OnClickData;

        Debug.Log("animate settings");
        TweenAlpha.Begin(_stageSelectView.BtnSFX, 0, 1);
        TweenAlpha.Begin(_stageSelectView.BtnBgm, 0, 1);
        TweenAlpha.Begin(_stageSelectView.BtnData, 0, 1);
        iTween.MoveTo (_stageSelectView.BtnSFX, iTween.Hash("x", -60f, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
        iTween.MoveTo(_stageSelectView.BtnBgm, iTween.Hash("x", -110f, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
        iTween.MoveTo(_stageSelectView.BtnData, iTween.Hash("x", -160f, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
        isSettingsClicked = true;

        yield return new WaitForSeconds(5f); //hdie settings if no click satef 5 sec
        _stageSelectView.onClickSettings -= OnClickSettings;
        StopCoroutine("HideSettings");
        StartCoroutine("HideSettings");
    }

    /// <summary>
    /// Detaches the settings button for the 0.5 s slide back to x 0 and re-attaches it afterwards,
    /// so a click mid-slide cannot restart ShowSettings. Stopping ShowSettings first cancels its 5
    /// s auto-hide. The fade lasts 0.8 s, longer than the slide.
    /// </summary>
    private IEnumerator HideSettings()
    {
        StopCoroutine("ShowSettings");

        _stageSelectView.onClickSFX -= OnClickSFX;
        _stageSelectView.onClickBGM -= OnClickBGM;
        _stageSelectView.onClickData -= OnClickData;
        _stageSelectView.onClickSettings -= OnClickSettings;

        TweenAlpha.Begin(_stageSelectView.BtnSFX, .8f, 0);
        TweenAlpha.Begin(_stageSelectView.BtnBgm, .8f, 0);
        TweenAlpha.Begin(_stageSelectView.BtnData, .8f, 0);
        iTween.MoveTo(_stageSelectView.BtnSFX, iTween.Hash("x", 0f, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
        iTween.MoveTo(_stageSelectView.BtnBgm, iTween.Hash("x", 0f, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
        iTween.MoveTo(_stageSelectView.BtnData, iTween.Hash("x", 0f, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
        isSettingsClicked = false;


        yield return new WaitForSeconds(.5f);

        _stageSelectView.onClickSettings += OnClickSettings;
    }

    private void OnClickSFX(GameObject go)
    {
        Debug.Log("OnClickMusic");
        static_audiomanager.getInstance.PlayBtnSound();
        ToggleSFX();
    }

    private void OnClickBGM(GameObject go)
    {
        Debug.Log("OnClickSounds");
        static_audiomanager.getInstance.PlayBtnSound();
        ToggleBGM();
    }

    /// <summary>
    /// Asks for confirmation. DeleteData receives the answer.
    /// </summary>
    private void OnClickData(GameObject go)
    {
        static_audiomanager.getInstance.PlayBtnSound();
        PopUpPanelController.CreatePopUp(DeleteData, PopUpType.Type_Delete_Data, ButtonType.ButtonType_Options);
    }

    /// <summary>
    /// Flips the stored SFX flag and its sprite. The button sound plays only when switching on,
    /// after the flag is saved as true.
    /// </summary>
    private void ToggleSFX()
    {
        if(SavedDataManager.instance.GetSFXStatus())
        {
            _stageSelectView.BtnSFX.GetComponent<UISprite>().spriteName = "sfx-off";
            SavedDataManager.instance.SaveSFXStatus(false);
        }
        else
        {
            _stageSelectView.BtnSFX.GetComponent<UISprite>().spriteName = "sfx-on";
            SavedDataManager.instance.SaveSFXStatus(true);
            static_audiomanager.getInstance.PlayBtnSound();
        }
    }

    /// <summary>
    /// Flips the stored BGM flag, swaps the sprite and stops or resumes the music to match.
    /// </summary>
    private void ToggleBGM()
    {
        if(SavedDataManager.instance.GetBGMStatus())
        {
            _stageSelectView.BtnBgm.GetComponent<UISprite>().spriteName = "bgm-off";
            SavedDataManager.instance.SaveBGMStatus(false);
            static_audiomanager.getInstance.stop_bgm();
        }
        else
        {
            _stageSelectView.BtnBgm.GetComponent<UISprite>().spriteName = "bgm-on";
            SavedDataManager.instance.SaveBGMStatus(true);
            static_audiomanager.getInstance.resume_bgm();
        }
    }

    /// <summary>
    /// With isDelete false, only the button sound plays.
    /// </summary>
    private void DeleteData(bool isDelete)
    {
        static_audiomanager.getInstance.PlayBtnSound();
        if(isDelete)
        {
            SavedDataManager.instance.DeleteAllData();

            // After DeleteAllData, the audio flags are read back and saved again, and the sprites
            // and music are set to match. LoadLevel(0) then reloads the first scene.
            if(SavedDataManager.instance.GetSFXStatus())
            {
                _stageSelectView.BtnSFX.GetComponent<UISprite>().spriteName = "sfx-on";
                SavedDataManager.instance.SaveSFXStatus(true);
            }
            else
            {
                _stageSelectView.BtnSFX.GetComponent<UISprite>().spriteName = "sfx-off";
                SavedDataManager.instance.SaveSFXStatus(false);
            }

            if(SavedDataManager.instance.GetBGMStatus())
            {
                _stageSelectView.BtnBgm.GetComponent<UISprite>().spriteName = "bgm-on";
                SavedDataManager.instance.SaveBGMStatus(true);
                static_audiomanager.getInstance.resume_bgm();
            }
            else
            {
                _stageSelectView.BtnBgm.GetComponent<UISprite>().spriteName = "bgm-off";
                SavedDataManager.instance.SaveBGMStatus(false);
                static_audiomanager.getInstance.stop_bgm();
            }
            Application.LoadLevel(0);
        }
    }

    /// <summary>
    /// Instantiates stageModesCount pages from the StageGrid prefab, named StageGrid0, StageGrid1
    /// and so on, each at local (0, 65). Each page is filled by CreateStages with its page index,
    /// the mode and 25.
    /// </summary>
    private void AddStageButtons(Transform parent, int stageModesCount, int modeType)
    {
        float x = 0f;

        for(int i = 0; i < stageModesCount; i ++)
        {
            GameObject stageGrid = Instantiate(Resources.Load("Prefabs/GUI/StageGrid", typeof(GameObject))) as GameObject;
            stageGrid.transform.parent = parent;
            stageGrid.transform.localScale = Vector3.one;
            stageGrid.name = "StageGrid" + i;
            stageGrid.transform.localPosition = new Vector3(x, 65f);
            stageGrid.SetActive(true);

            StageGridController stageGridController = stageGrid.GetComponent<StageGridController>();
            stageGridController.CreateStages(i, modeType, 25);
        }
    }

    /// <summary>
    /// A page holds 25 received puzzles, so the page count is count/25 rounded up, with a minimum
    /// of 1. For example, 0 gives 1, 25 gives 1 and 26 gives 2.
    /// </summary>
    private void AddSavedStages(Transform parent, int mode)
    {
        int count = SavedDataManager.ReceivedPuzzleCount();
        int stageGridAmount = 1;
        if(count % 25 == 0 && count > 0)
        {
            stageGridAmount = count / 25;
        }
        else
        {
            stageGridAmount = (count / 25) + 1;
        }

        // Starts at currentStageGridCount so earlier full pages are not revisited. Example: a
        // first pass with 30 puzzles fills page 0 (from 0) and page 1 (from 25), leaving
        // currentStageGridCount at 1 and currentReceivedPuzzleCount at 30. After ResetRandomStages
        // sets the flag, 32 puzzles revisit only page 1, starting at 30.
        for (int i = currentStageGridCount; i < stageGridAmount; i++)
        {
            // Page existence is checked under RandomGrid whatever parent is passed. When the page
            // already exists, stageGrid keeps the page this method last instantiated, and
            // CreateStages runs on that.
            if(_stageSelectView.RandomGrid.transform.FindChild("StageGrid" + i.ToString()) == null)
            {
                stageGrid = Instantiate(Resources.Load("Prefabs/GUI/StageGrid", typeof(GameObject))) as GameObject;
                stageGrid.transform.parent = parent;
                stageGrid.transform.localScale = Vector3.one;
                stageGrid.name = "StageGrid" + i;
                // Received pages sit 640 units apart, the page width UpdateEllipseColor divides
                // by.
                stageGrid.transform.localPosition = new Vector3(640 * i, 0f);
                stageGrid.SetActive(true);
            }

            int currentStageCount = i * 25;
            if(setReceivedStartingCount)
            {
                currentStageCount = currentReceivedPuzzleCount;
                setReceivedStartingCount = false;
            }

            StageGridController stageGridController = stageGrid.GetComponent<StageGridController>();
            stageGridController.CreateStages(i, mode, count, currentStageCount);
        }
        // A partly filled last page is revisited on the next pass, while an exact nonzero multiple
        // of 25 moves on to a fresh page. For example, 50 gives 2, 30 gives 1 and 0 gives 0.
        currentStageGridCount = count % 25 == 0 && count > 0 ? stageGridAmount : stageGridAmount - 1;
        currentReceivedPuzzleCount = count;
    }

    /// <summary>
    /// These loaders are called through Invoke by name, so their names must match the strings
    /// passed.
    /// </summary>
    private void LoadYourPuzzle()
    {
        MonoSingleton<Game>.instance.PushState(GameStateType.YOUR_PUZZLE);
    }

    private void LoadIngame()
    {
        _game.PushState(GameStateType.IN_GAME);
    }

    private void LoadStagesButton()
    {
        _game.PushState(GameStateType.STAGES);
    }

    private void LoadMyPuzzle()
    {
        _game.PushState(GameStateType.MY_PUZZLE_INGAME);
    }

    // Reset all created prefabs
    private IEnumerator ResetMyPuzzleStages()
    {
        foreach(Transform child in _stageSelectView.MyPuzzleGrid.transform)
        {
            NGUITools.Destroy(child.gameObject);
        }
        // The yield gives the destroyed pages a frame before AddSavedStages rebuilds them with
        // mode 2, starting from currentStageGridCount.
        yield return null;
        AddSavedStages(_stageSelectView.MyPuzzleGrid.transform, 2);
        yield return null;
        _stageSelectView.AddListener(_stageSelectView.MyPuzzleGrid.transform, 1, 2); //1  = chapters prefab count
    }

    /// <summary>
    /// Setting the flag makes the rebuild continue from the last count seen, so only new puzzles
    /// get items. The EmptyTablePanel clone under the first page is removed first if present.
    /// RepositionEllipse reads activeUIGrid, which only OnClickChapter assigns.
    /// </summary>
    private IEnumerator ResetRandomStages()
    {
        setReceivedStartingCount = true;
        if(_stageSelectView.RandomGrid.transform.FindChild("StageGrid0/EmptyTablePanel(Clone)") != null)
        {
            GameObject.Destroy(_stageSelectView.RandomGrid.transform.FindChild("StageGrid0/EmptyTablePanel(Clone)").gameObject);
        }
        AddSavedStages(_stageSelectView.RandomGrid.transform, 3);
        yield return null;
        _stageSelectView.AddListener(_stageSelectView.RandomGrid.transform, 1, 3); //1  = chapters prefab count
        _stageSelectView.RepositionEllipse(activeUIGrid.transform.childCount);
    }

    /// <summary>
    /// Re-reads clear, lock and new-mark state for the items AddStageItems collected, parsing each
    /// item's first child name as "mode_stage" like OnClickPlay. Here clear marks are only shown
    /// and locks only removed, never reversed.
    /// </summary>
    private void UpdateClearedStages()
    {
        if(_stageSelectView.ItemList.Count == 0)
        {
            return;
        }
        for(int i = 0; i < _stageSelectView.ItemList.Count; i ++)
        {
            GameObject stageButton = _stageSelectView.ItemList[i].transform.GetChild(0).gameObject;
            StageItemController stageItemController =_stageSelectView.ItemList[i].GetComponent<StageItemController>();

            var nameParts = stageButton.name.Split('_');
            int mode = int.Parse(nameParts[0]);
            int stage = int.Parse(nameParts[1]);

            if(SavedDataManager.instance.GetClearStages(_gManager.gameMode, mode, stage)) 
            { 
                stageItemController.EnableClearMark(); 
            }

            if(!SavedDataManager.StageIsLocked(_gManager.gameMode, mode, stage)) 
            { 
                stageItemController.RemovedLock(stage); 
            }

            // The new-mark is cleared by the zero-based stage index, matching ClearNewReceived.
            if(SavedDataManager.instance.CheckNewReceivedPuzzle(stage-1) == false) { stageItemController.EnableNewMark(false); }
        }
    }

    private void AddStageItems(bool isActive = true)
    {
        if(activeUIGrid == null)
        {
            return;
        }

        Transform page = null;
        Transform itemChild = null;
        int count = 0;
        // Uses the grid page under the current scroll offset, and remembers it in cachedPageIndex. A
        // page index past this grid's pages falls back to the cached one.
        if(pageIndex >= activeUIGrid.transform.childCount)
        {
            page = activeUIGrid.transform.GetChild(cachedPageIndex);
            count = activeUIGrid.transform.GetChild(cachedPageIndex).childCount;
        }
        else
        {
            page = activeUIGrid.transform.GetChild(pageIndex);
            count = activeUIGrid.transform.GetChild(pageIndex).childCount;
            cachedPageIndex = pageIndex;
        }
        _stageSelectView.ItemList.Clear();
        for(int i = 0; i < count; i ++)
        {
            itemChild = page.GetChild(i);

            // Only children whose names contain StageItem are collected. Other children of the
            // page are skipped.
            if(itemChild.name.Contains("StageItem"))
            {
                _stageSelectView.ItemList.Add(itemChild.gameObject);

                // Hidden items are shrunk to zero and deactivated so AnimateStagesBtn can pop them
                // in.
                if(!isActive)
                {
                    itemChild.localScale = Vector3.zero;
                    itemChild.gameObject.SetActive(false);
                }
            }
        }
    }

    private IEnumerator AnimateReverseStageItems()
    {
        isAnimating = true;
        AddStageItems(true);
        // Modes 2 and 3 shrink the list back to front, 0.01 s apart.
        if(_gManager.currentModeNum == 2 || _gManager.currentModeNum == 3) //Add Random
        {   
            for(int i = _stageSelectView.ItemList.Count - 1; i >= 0; i --)
            {
                TweenReverseScaleBtn(_stageSelectView.ItemList[i]);
                yield return new WaitForSeconds(0.01f);
            }
        }
        else
        {
            // The other modes shrink in diagonal waves and index up to 24, so they expect a page
            // of 25 items. Tracing the row jumps for 25 items gives {24}, {19,23}, {14,18,22},
            // {9,13,17,21}, {4,8,12,16,20}, {3,7,11,15}, {2,6,10}, {1,5}, {0}. Each wave steps by
            // 4, which is an anti-diagonal when five items make a row. The tiny waits yield about
            // one frame per item.
            int limit = 3;
            for (int row = _stageSelectView.ItemList.Count - 1; row >= 0; row--)
            {
                int index = row;
                if (row >= 4)
                {
                    if (index == 24)
                    {
                        TweenReverseScaleBtn(_stageSelectView.ItemList[index]);
                        yield return new WaitForSeconds(0.0000001f);
                    }

                    while (index < 24)
                    {
                        TweenReverseScaleBtn(_stageSelectView.ItemList[index]);
                        index += 4;

                        yield return new WaitForSeconds(0.0000001f);
                    }

                    if(row != 4)
                    { 
                        row -= 4;
                    }
                }
                else //items in the last row
                {
                    for (int i = limit; i >= 0; i--)
                    {
                        TweenReverseScaleBtn(_stageSelectView.ItemList[index]);
                        index += 4;
                        yield return new WaitForSeconds(0.0000001f);
                    }
                    limit--;
                }
            }
        }
        // The final 0.2 s matches the shrink tween's length before clicks are accepted again.
        yield return new WaitForSeconds(0.2f);
        isAnimating = false;
    }

    private IEnumerator AnimateStagesBtn()
    {
        // Hides the page's items so each one grows from zero.
        AddStageItems(false);
        isAnimating = true;
        _audio.play_sfx(SFX.STAGES_SHOW);
        int limit = 4;
        if(_gManager.currentModeNum == 2 || _gManager.currentModeNum == 3) //Add Random
        {
            for(int i = 0; i < _stageSelectView.ItemList.Count; i ++)
            {
                TweenScaleBtn(_stageSelectView.ItemList[i]);
                yield return new WaitForSeconds(0.01f);
            }
        }
        else
        {
            // Mirror of the shrink: for 25 items it visits {0}, {5,1}, {10,6,2}, {15,11,7,3},
            // {20,16,12,8,4}, {21,17,13,9}, {22,18,14}, {23,19}, {24}. It indexes up to 24, so it
            // expects a full page.
            for (int row = 0; row < _stageSelectView.ItemList.Count; row++)
            {
                int index = row;
                if (row <= 20)
                {
                    if (index == 0)
                    {
                        TweenScaleBtn(_stageSelectView.ItemList[index]);
                        yield return new WaitForSeconds(0.0001f);
                    }

                    while (index > 0)
                    {
                        TweenScaleBtn(_stageSelectView.ItemList[index]);
                        index -= 4;
                        yield return new WaitForSeconds(0.0001f);
                    }

                    if(row != 20)
                    { row += 4; }
                }
                else //items in the last row
                {
                    for (int i = 0; i < limit; i++)
                    {
                        TweenScaleBtn(_stageSelectView.ItemList[index]);
                        index -= 4;
                        yield return new WaitForSeconds(0.0001f);
                    }
                    limit--;
                }
            }
        }
        // Cleared as soon as the last tween starts, not when it ends.
        isAnimating = false;
    }

    /// <summary>
    /// Stops any tween on the item so a pending shrink cannot fight the grow. It then scales the
    /// item from zero to one over 0.5 s with overshoot.
    /// </summary>
    private void TweenScaleBtn (GameObject stage)
    {
        iTween.Stop(stage);
        stage.transform.localScale = Vector3.zero;
        stage.SetActive(true);

        iTween.ScaleTo(stage, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
    }

    /// <summary>
    /// Shrinks from full size to zero over 0.2 s after a random 0–0.1 s delay, staggering items
    /// within one wave.
    /// </summary>
    private void TweenReverseScaleBtn (GameObject stage)
    {
        iTween.Stop(stage);
        stage.transform.localScale = Vector3.one;

        iTween.ScaleTo(stage, iTween.Hash("scale", Vector3.zero, "delay", UnityEngine.Random.Range(0f, 0.1f), "time", 0.2f, "easetype", iTween.EaseType.easeInBack));
    }

    /// <summary>
    /// Slides the menu in from the left and the scroll view, back panel and dots out to the right.
    /// TweenMoveToRight deactivates each of these when its move completes.
    /// </summary>
    private void LoadMenu()
    {
        inStages = false;

        TweenMoveFromLeft(_stageSelectView.MenuPanel);
        TweenMoveToRight(_stageSelectView.ScrollViewPanel);
        TweenMoveToRight(_stageSelectView.BackPanel);
        TweenMoveToRight(_stageSelectView.ImgEllipse);
    }

    /// <summary>
    /// Shows the chapter list. If the tutorial is not done, the settings button and logo are
    /// hidden, the list content and dots made transparent, and the tutorial started over them.
    /// </summary>
    private void LoadStageSelect()
    {
        inStages = false;

        _audio.play_bgm("Sounds/Latest/BGM menu");

        // Start tutorial
        if (!SavedDataManager.instance.GetTutorialStatus())
        {
            _stageSelectView.BtnSettings.SetActive(false);
            _stageSelectView.ImgLogo.SetActive(false);

            TweenAlpha.Begin(_stageSelectView.ScrollViewPanel.transform.GetChild(0).gameObject, 0, 0);
            TweenAlpha.Begin(_stageSelectView.ImgEllipse, 0, 0);

            _gManager.LoadTutorial();

            TutorialController tutorial = _gManager.tutorialPanel.GetComponent<TutorialController>();
            Debug.Log(tutorial);
            tutorial.StartTutorial();
        }

        // Dots are rebuilt for the chapter list's page count before the list slides in from the
        // right.
        activeScrollPanel = _stageSelectView.ScrollViewPanel;
        _stageSelectView.RepositionEllipse(_stageSelectView.UIGrid.transform.childCount);
        TweenMoveFromRight(_stageSelectView.ScrollViewPanel);
        TweenMoveFromRight(_stageSelectView.ImgEllipse);

        // Deactivating and reactivating the panel makes its components run OnDisable and OnEnable
        // again.
        _stageSelectView.ScrollViewPanel.SetActive(false);
        _stageSelectView.ScrollViewPanel.SetActive(true);

        // Sprites and music are synced to the stored flags and the flags saved back. resume_bgm or
        // stop_bgm runs after play_bgm, so a muted setting silences the menu track.
        if(SavedDataManager.instance.GetSFXStatus())
        {
            _stageSelectView.BtnSFX.GetComponent<UISprite>().spriteName = "sfx-on";
            SavedDataManager.instance.SaveSFXStatus(true);
        }
        else
        {
            _stageSelectView.BtnSFX.GetComponent<UISprite>().spriteName = "sfx-off";
            SavedDataManager.instance.SaveSFXStatus(false);
        }

        if(SavedDataManager.instance.GetBGMStatus())
        {
            _stageSelectView.BtnBgm.GetComponent<UISprite>().spriteName = "bgm-on";
            SavedDataManager.instance.SaveBGMStatus(true);
            _audio.resume_bgm();
        }
        else
        {
            _stageSelectView.BtnBgm.GetComponent<UISprite>().spriteName = "bgm-off";
            SavedDataManager.instance.SaveBGMStatus(false);
            _audio.stop_bgm();
        }
    }

    private IEnumerator LoadStagesButton(GameObject scrollPanel, GameObject grid)
    {
        yield return new WaitForSeconds(.1f); // if tapped too fast UI objects will overlap and the UI will be bugged.
        // inStages is set here, so OnEnable treats a return from play as a return to this page.
        inStages = true;
            
        // Cross-fade over 0.3 s: the chapter list content fades to 0 while the chosen scroll view
        // and the back panel go from 0 to 1. The dots are rebuilt for the chosen grid's page
        // count.
        TweenAlpha.Begin(_stageSelectView.ScrollViewPanel.transform.GetChild(0).gameObject, 0.3f ,0f);

        TweenAlpha.Begin(scrollPanel.transform.GetChild(0).gameObject, 0,0f);
        scrollPanel.SetActive(true);
        activeScrollPanel = scrollPanel;
        _stageSelectView.RepositionEllipse(grid.transform.childCount);
        TweenAlpha.Begin(scrollPanel.transform.GetChild(0).gameObject, 0.3f, 1f);
            
        TweenAlpha.Begin(_stageSelectView.BackPanel.transform.GetChild(0).gameObject, 0,0f);
        _stageSelectView.BackPanel.SetActive(true);
        TweenAlpha.Begin(_stageSelectView.BackPanel.transform.GetChild(0).gameObject, 0.3f, 1f);

        scrollPanel.SetActive(false);
        scrollPanel.SetActive(true);

        // Animate Stage Items
        StartCoroutine(AnimateStagesBtn());

        // Once the 0.3 s fade is over, the chapter list is deactivated, leaving the chosen stage
        // panel in place.
        yield return new WaitForSeconds(.3f);
        _stageSelectView.ScrollViewPanel.SetActive(false);
    }

    private IEnumerator LoadBackStageSelect()
    {
        // Waits for the shrink started by OnClickBack to finish before swapping panels.
        while(isAnimating)
        {
            yield return null;
        }
        inStages = false;

        TweenAlpha.Begin(_stageSelectView.ScrollViewPanel.transform.GetChild(0).gameObject, 0f, 0f);
        _stageSelectView.ScrollViewPanel.SetActive(true);
        TweenAlpha.Begin(_stageSelectView.ScrollViewPanel.transform.GetChild(0).gameObject, .3f, 1f);
        TweenAlpha.Begin(activeScrollPanel.transform.GetChild(0).gameObject, 0f, 1f);
        TweenAlpha.Begin(activeScrollPanel.transform.GetChild(0).gameObject, .3f, 0f);
        TweenAlpha.Begin(_stageSelectView.BackPanel.transform.GetChild(0).gameObject, .0f, 1f);
        TweenAlpha.Begin(_stageSelectView.BackPanel.transform.GetChild(0).gameObject, .3f, 0f);
        _stageSelectView.BackPanel.SetActive(false);
        _stageSelectView.RepositionEllipse(_stageSelectView.UIGrid.transform.childCount);

        _stageSelectView.ScrollViewPanel.SetActive(false);
        _stageSelectView.ScrollViewPanel.SetActive(true);

        // Hide the find button when the back button is clicked
        _stageSelectView.FindButton.SetActive(false);
        // Assigning null drops every onClickFind subscriber, including any added by
        // InitRandomStage or LobbyClose.
        _stageSelectView.onClickFind = null;

        yield return new WaitForSeconds(.3f);

        activeScrollPanel.SetActive(false);
        _stageSelectView.BackPanel.SetActive(false);
        // activeScrollPanel points back at the chapter list so UpdateEllipseColor follows it. Item
        // scales, left at zero by the shrink, are reset to one.
        activeScrollPanel = _stageSelectView.ScrollViewPanel;
        isAnimating = false;
        for (int i = 0; i < _stageSelectView.ItemList.Count; i++)
        {
            _stageSelectView.ItemList[i].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Puts the object at the origin and animates it in from 1.5 screen widths to the right over
    /// 0.5 s. MoveFrom ends at the position the object already had.
    /// </summary>
    private void TweenMoveFromRight(GameObject go)
    {
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
        iTween.MoveFrom(go, iTween.Hash("position", new Vector3(Screen.width * 1.5f, 0f, 0f), "islocal", true, "time", 0.5f));
    }

    private void TweenMoveFromLeft(GameObject go)
    {
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
        iTween.MoveFrom(go, iTween.Hash("position", new Vector3(- Screen.width * 2f, 0f, 0f), "islocal", true, "time", 0.5f));
    }

    /// <summary>
    /// Moves the object two screen widths to the right. iTween then calls OnCompleteMoveTo on this
    /// object with the moved object, which deactivates it and returns it to the origin for the next
    /// slide-in.
    /// </summary>
    private void TweenMoveToRight(GameObject go)
    {
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
        iTween.MoveTo(go, iTween.Hash("position", new Vector3(Screen.width * 2f, 0f, 0f), "islocal", true, "time", 0.5f, "oncomplete", "OnCompleteMoveTo", "oncompletetarget", gameObject, "oncompleteparams", go));
    }

    private void TweenMoveToLeft(GameObject go)
    {
        go.SetActive(true);
        go.transform.localPosition = Vector3.zero;
        iTween.MoveTo(go, iTween.Hash("position", new Vector3(- Screen.width * 2f, 0f, 0f), "islocal", true, "time", 0.5f, "oncomplete", "OnCompleteMoveTo", "oncompletetarget", gameObject, "oncompleteparams", go));
    }

    private void OnCompleteMoveTo(GameObject go)
    {
        Debug.Log("Oncomplete Move To Reset");
        Debug.Log(go.name);
        go.SetActive(false);
        go.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Pages are 640 units wide, and the clip offset is clamped to the last page. It is rounded up
    /// when the offset grew and down when it shrank, so the dot moves as soon as scrolling heads
    /// toward a page. Example with three dots: an offset of 700 moving right gives ceil(1.09) = 2,
    /// while moving left gives floor = 1. An unchanged offset keeps the previous pageIndex.
    /// </summary>
    private void UpdateEllipseColor()
    {
        if(_stageSelectView.EllipseList.Count == 0 || activeScrollPanel == null)
        {
            return;
        }

        // activePanel is refreshed here each frame, and OnEnable's SpringPanel scroll reads it.
        activePanel = activeScrollPanel.transform.GetChild(0).GetComponent<UIPanel>();

        if(activePanel == null)
        {
            return;
        }

        float clipOffset = Mathf.Clamp(activePanel.clipOffset.x, 0, (_stageSelectView.EllipseList.Count - 1) * 640);
        if(cachedClip < activePanel.clipOffset.x)
        {
            pageIndex = Mathf.CeilToInt(clipOffset / 640);
            pageIndex = Mathf.Clamp(pageIndex, 0, 5);

            cachedClip = activePanel.clipOffset.x;
            cachedIndex = pageIndex;
        }
        else if (cachedClip > activePanel.clipOffset.x)
        {
            pageIndex = Mathf.FloorToInt(clipOffset / 640);
            pageIndex = Mathf.Clamp(pageIndex, 0, 5);

            cachedClip = activePanel.clipOffset.x;
            cachedIndex = pageIndex;
        }

        // ResetEllipseColor dims every dot to 0.3 alpha. Setting the current dot to white also
        // brings its alpha back to 1.
        ResetEllipseColor();
        _stageSelectView.EllipseList[pageIndex].GetComponent<UISprite>().color = Color.white;
    }

    private void ResetEllipseColor()
    {
        for(int i = 0; i < _stageSelectView.EllipseList.Count; i ++)
        {
            _stageSelectView.EllipseList[i].GetComponent<UISprite>().alpha = 0.3f;
        }
    }

    /// <summary>
    /// With no received puzzles, find and back are detached and the lobby opens after 0.5 s, and
    /// LobbyClose re-attaches both later. The detach works because OnClickChapter attached back
    /// before calling this. Otherwise the find button stays wired, and sign-in starts if the player
    /// is not authenticated.
    /// </summary>
    private void InitRandomStage()
    {
        _stageSelectView.FindButton.SetActive(true);
        _stageSelectView.onClickFind += OnClickFind;

        if(SavedDataManager.ReceivedPuzzleCount() == 0)
        {
            _stageSelectView.onClickFind -= OnClickFind;
            _stageSelectView.onClickBack -= OnClickBack;
            Invoke("OpenLobby", 0.5f);
        }
        else if(!MultiplayerController.Instance.IsAuthenticated())
        {
            MultiplayerController.Instance.SignInAndStartMPGame();
        }
    }

    private void OpenLobby()
    {
        LobbyPanelController.CreateLobby(LobbyClose);
    }

    /// <summary>
    /// Find and back are detached while the lobby is open so neither can fire under it. LobbyClose,
    /// passed to CreateLobby, re-attaches them.
    /// </summary>
    private void OnClickFind(GameObject go)
    {
        _stageSelectView.onClickFind -= OnClickFind;
        _stageSelectView.onClickBack -= OnClickBack;
        OpenLobby();
    }

    private void LobbyClose()
    {
        _stageSelectView.onClickFind += OnClickFind;
        _stageSelectView.onClickBack += OnClickBack;
    }

    private void UpdateMyPuzzleTable(Com.EpixCode.Util.Events.EpixEvents.EventObject eventObject)
    {
    }

    /// <summary>
    /// Handler for EVENT_RANDOM_UPDATE, registered in InitInstance.
    /// </summary>
    private void UpdateRandomStages(Com.EpixCode.Util.Events.EpixEvents.EventObject eventObject)
    {
        StartCoroutine(ResetRandomStages());
    }
}
