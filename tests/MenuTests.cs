/*
 * Tests the stage-select menu as a returning player sees it. Each test starts with StartMenu,
 * clicks, drags or presses keys through Harness by object path, and reads back which objects are
 * active, how many page dots show under ImgEllipse, and how many states sit on GameUI. MENU,
 * CHAPTER, StartMenu and Active are internal because CaseTests builds on them. Saved progress is
 * read through SavedDataManager, and the last test calls CsvManager and GameManager directly,
 * without the UI.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The menu from the start: the chapter lists, settings, erasing the data, cleared stages, and the
/// state stack beneath.
/// </summary>
public class MenuTests {

	internal const string MENU = "GameUI/StageSelectPanel(Clone)/";
	/// <summary>
	/// Chapter buttons are children 0, 1, and so on of this grid; in these tests 0 opens the cases
	/// and 1 the riddles.
	/// </summary>
	internal const string CHAPTER = MENU + "ScrollViewPanel/ScrollView/UIGrid/";

	/// <summary>The game as a returning player starts it: tutorial done, then from scene 0 again.</summary>
	internal static void StartMenu() {
		Harness.StartGame();
		// The tutorial is marked done before scene 0 loads again, so the menu comes up rather than
		// the tutorial board, as the first board test shows on a fresh start.
		SavedDataManager.instance.SaveTutorialStatus(true);
		Engine.LoadScene(0);
		Harness.Wait(7f);
	}

	internal static bool Active(string path) {
		return Harness.Find(path).activeInHierarchy;
	}

	static int DotsShown() {
		int shown = 0;
		// Counts the active children of ImgEllipse, one per page: 5 on the chapter list, 6 for the
		// cases, 3 for the riddles.
		foreach (Transform dot in Harness.Find(MENU + "ImgEllipse").transform) {
			shown += dot.gameObject.activeSelf ? 1 : 0;
		}
		return shown;
	}

	/// <summary>Each page's title, and only stage 1 of each page unlocked (number shown, no lock).</summary>
	static void AssertPages(string grid, params string[] titles) {
		Transform pages = Harness.Find(MENU + grid).transform;
		Assert.Equal(titles.Length, pages.childCount);
		for (int page = 0; page < titles.Length; page++) {
			Transform stages = pages.GetChild(page);
			Assert.Equal(titles[page], stages.Find("LblMode").GetComponent<UILabel>().text);
			// Checks stages 1 to 25 of every page: Lock shows on all but stage 1, whose label
			// reads "1", while the locked stages show a single space.
			for (int stage = 1; stage <= 25; stage++) {
				Transform item = stages.Find("StageItem" + stage);
				Assert.Equal(stage != 1, item.Find("Lock").gameObject.activeSelf);
				Assert.Equal(stage == 1 ? "1" : " ", item.Find("Label").GetComponent<UILabel>().text);
			}
		}
	}

	[Fact]
	public void ChaptersListTheirPagesAndBackOrEscapeReturns() {
		StartMenu();
		Assert.True(Active(CHAPTER + "4"));
		Assert.Equal(5, DotsShown());

		Harness.Run("click " + CHAPTER + "0");
		Harness.Wait(2f);
		Assert.False(Active(MENU + "ScrollViewPanel"));
		AssertPages("QuotesView/ScrollView/QuotesGrid", "London Cases", "Edinburgh Cases", "Damascus Cases",
			"Orlando Cases", "Paris\nCases", "Philadelphia Cases");
		Assert.Equal(6, DotsShown());

		// A page to the left lights the second dot.
		Harness.Run("drag " + MENU + "QuotesView/ScrollView/QuotesGrid/StageGrid0/StageItem1/0_1 -640 0");
		Assert.Equal(1f, Harness.Find(MENU + "ImgEllipse/Dot1").GetComponent<UISprite>().alpha);
		Assert.Equal(0.3f, Harness.Find(MENU + "ImgEllipse/Dot0").GetComponent<UISprite>().alpha);

		Harness.Run("click " + MENU + "BackPanel/Panel/BtnBack");
		Harness.Wait(2f);
		Assert.True(Active(CHAPTER + "0"));
		Assert.False(Active(MENU + "QuotesView"));
		Assert.Equal(5, DotsShown());

		Harness.Run("click " + CHAPTER + "1");
		Harness.Wait(2f);
		AssertPages("RiddleView/ScrollView/RiddleGrid", "Baker Street Riddles", "Scotland Yard Riddles", "Whitechapel Riddles");
		Assert.Equal(3, DotsShown());

		// Escape returns from the riddles list to the chapter list, as the Back button does.
		Harness.Run("key escape");
		Harness.Wait(2f);
		Assert.True(Active(CHAPTER + "0"));
		Assert.False(Active(MENU + "RiddleView"));
		Harness.NoErrors();
	}

	static int States() {
		int states = 0;
		foreach (Transform child in Harness.Find("GameUI").transform) {
			// Counts only the GameUI children that carry a BasicGameState.
			states += child.GetComponent<BasicGameState>() != null ? 1 : 0;
		}
		return states;
	}

	[Fact]
	public void AfterTheMultiplayerListAChapterPushesOneListAndTheBackKeyOnlyWhereBackIsLive() {
		StartMenu();
		Harness.Run("click " + MENU + "BtnMultiplayer");
		Harness.Wait(2f);
		Harness.Run("click GameUI/YourPuzzlePanel(Clone)/TopLeftAnchor/BtnBack");
		Harness.Wait(2f);
		// On the chapter menu the back button is not live: the key does nothing.
		Harness.Run("key escape");
		Harness.Wait(2f);
		Harness.Run("click " + CHAPTER + "4");
		Harness.Wait(2f);
		// One state for the chapter menu and one for the list chapter 4 opened; the earlier visit
		// to the multiplayer list and back left none behind.
		Assert.Equal(2, States());

		Harness.Run("key escape");
		Harness.Wait(2f);
		Assert.Equal(1, States());
		Assert.True(Active(CHAPTER + "0"));
		Harness.NoErrors();
	}

	[Fact]
	public void BackFromTheLastCasesPageOrPastTheLastRiddlesPageLogsNoError() {
		StartMenu();
		Harness.Run("click " + CHAPTER + "0");
		Harness.Wait(2f);
		// 3200 is five pages of 640, which reaches the sixth and last cases page.
		Harness.Run("drag " + MENU + "QuotesView/ScrollView/QuotesGrid/StageGrid0/StageItem1/0_1 -3200 0");
		Harness.Run("click " + MENU + "BackPanel/Panel/BtnBack");
		Harness.Wait(2f);
		Assert.Equal(5, DotsShown());

		// A little past the third and last riddles page.
		Harness.Run("click " + CHAPTER + "1");
		Harness.Wait(2f);
		// 1300 is just over two pages of 640.
		Harness.Run("drag " + MENU + "RiddleView/ScrollView/RiddleGrid/StageGrid0/StageItem1/0_1 -1300 0");
		Harness.Run("click " + MENU + "BackPanel/Panel/BtnBack");
		Harness.Wait(2f);
		Assert.True(Active(CHAPTER + "1"));
		Harness.NoErrors();
	}

	[Fact]
	public void SettingsSlideOutToggleSoundAndHide() {
		StartMenu();
		// The music is the audio manager's first source.
		AudioSource music = Harness.Find("AudioManager").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);

		Harness.Run("click " + MENU + "BtnSettings");
		Harness.Wait(1f);
		// Opened, the three buttons stand 50 units apart to the left of the settings button: -60,
		// -110 and -160.
		Assert.Equal(-60f, Harness.Find(MENU + "BtnSFX").transform.localPosition.x);
		Assert.Equal(-110f, Harness.Find(MENU + "BtnBgm").transform.localPosition.x);
		Assert.Equal(-160f, Harness.Find(MENU + "BtnData").transform.localPosition.x);

		// Each click flips one setting: with both off the buttons show the -off sprites, both
		// saved statuses are false and the music stops.
		Harness.Run("click " + MENU + "BtnSFX");
		Harness.Run("click " + MENU + "BtnBgm");
		Assert.Equal("sfx-off", Harness.Find(MENU + "BtnSFX").GetComponent<UISprite>().spriteName);
		Assert.Equal("bgm-off", Harness.Find(MENU + "BtnBgm").GetComponent<UISprite>().spriteName);
		Assert.False(SavedDataManager.instance.GetSFXStatus());
		Assert.False(SavedDataManager.instance.GetBGMStatus());
		Assert.False(music.isPlaying);

		Harness.Run("click " + MENU + "BtnBgm");
		Assert.Equal("bgm-on", Harness.Find(MENU + "BtnBgm").GetComponent<UISprite>().spriteName);
		Assert.True(SavedDataManager.instance.GetBGMStatus());
		Assert.True(music.isPlaying);

		// 5 s after opening they slide back behind the settings button and fade out.
		Harness.Wait(5f);
		Assert.Equal(0f, Harness.Find(MENU + "BtnSFX").transform.localPosition.x);
		Assert.Equal(0f, Harness.Find(MENU + "BtnData").GetComponent<UISprite>().alpha);
		Harness.NoErrors();
	}

	[Fact]
	public void DataAsksThenErasesAndStartsAgainOrChangesNothing() {
		StartMenu();
		// Stage 1 is marked cleared first, so the erase has something to remove and No can be seen
		// to keep it.
		SavedDataManager.instance.SaveClearStages(GameMode.QUOTES, 0, 1);
		Harness.Run("click " + MENU + "BtnSettings");
		Harness.Wait(1f);

		Harness.Run("click " + MENU + "BtnData");
		Harness.Wait(0.5f);
		Assert.Equal("Are you sure you want to delete all data?", Harness.Text("GameUI/PopUpPanel(Clone)/Label"));
		Harness.Run("click GameUI/PopUpPanel(Clone)/BtnNo");
		Harness.Wait(0.5f);
		Assert.True(SavedDataManager.instance.GetClearStages(GameMode.QUOTES, 0, 1));
		Assert.Null(GameObject.Find("PopUpPanel(Clone)"));

		Harness.Run("click " + MENU + "BtnData");
		Harness.Wait(0.5f);
		Harness.Run("click GameUI/PopUpPanel(Clone)/BtnYes");
		// Yes shows Loading at once. After 7 s the cleared stage and the tutorial status are both
		// gone, and the chapter list is shown.
		Assert.True(Active("Loading"));
		Harness.Wait(7f);
		Assert.False(SavedDataManager.instance.GetClearStages(GameMode.QUOTES, 0, 1));
		Assert.False(SavedDataManager.instance.GetTutorialStatus());
		Assert.True(Active(CHAPTER + "0"));
		Harness.NoErrors();
	}

	[Fact]
	public void ClearedStageShowsItsMarkWhenTheMenuComesBack() {
		StartMenu();
		Harness.Run("click " + CHAPTER + "0");
		Harness.Wait(2f);
		string page = MENU + "QuotesView/ScrollView/QuotesGrid/StageGrid0/";
		Assert.False(Active(page + "StageItem1/Check"));

		// As a won stage leaves them.
		SavedDataManager.UnlockNextStage(GameMode.QUOTES, 0, 2);
		SavedDataManager.instance.SaveClearStages(GameMode.QUOTES, 0, 1);

		// A state pushed on the menu hides it; popping it shows the menu again (its OnEnable runs).
		Game.instance.PushState(GameStateType.GAME_OVER);
		Assert.False(StageSelectState.instance.gameObject.activeSelf);
		Assert.False(Active("GameUI/StageSelectPanel(Clone)"));
		Game.instance.PopState();
		Harness.Wait(2f);
		Assert.True(StageSelectState.instance.gameObject.activeSelf);
		Assert.True(Active(page + "StageItem1/Check"));
		// Stage 2 is unlocked, with label "2" and no lock, while stage 3 stays locked.
		Assert.Equal("2", Harness.Text(page + "StageItem2/Label"));
		Assert.False(Active(page + "StageItem2/Lock"));
		Assert.True(Active(page + "StageItem3/Lock"));
		Harness.NoErrors();
	}

	[Fact]
	public void CaseTextsAreReadInOrderAndTheLastBundledPuzzlesEndShort() {
		Harness.StartGame();
		CsvManager csv = CsvManager.instance;
		GameManager gm = GameManager.instance;
		// Without the menu, the mode, page and stage index are set on GameManager directly before
		// LoadStage(1) reads the texts.
		gm.SetGameMode(0);
		gm.currentStageMode = 0;
		gm.currentStage = 0;
		gm.LoadStage(1);
		Assert.Equal("Uncover who stole the Ashworth diamond", csv.GetCSVText());
		// Stepping keyIndex moves to the stage's next text: the title comes first, then the story
		// that starts "London, 1888.".
		csv.keyIndex++;
		Assert.StartsWith("London, 1888.", csv.GetCSVText());

		// The last bundled puzzles: fewer than asked for.
		int all = csv.MorePuzzleCount();
		// Asking for 5 puzzles starting two before the end returns only the 2 that remain.
		Assert.Equal(2, csv.GetMorePuzzle(all - 2, 5).Count);
		Harness.NoErrors();
	}
}
