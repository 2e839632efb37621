/*
 * Plays cases and riddles as the player reaches them. Each test starts from the menu with
 * MenuTests.StartMenu, opens a stage through its stage-item path and solves it by swiping the
 * board's blocks. Results are read back through ClueManager (suspects, murderer, pinned clues),
 * SavedDataManager (cleared and unlocked stages), GameManager.currentStage and the ad service's
 * Shown counter, whose TestAnswer decides how an ad ends. The helpers must run in order: PlayCase1
 * before SolveCase1, and OpenRiddle1 before SolveRiddle1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Cases and riddles as the player reaches them from the stage list: the in-game screen, suspects and
/// clues, the end screens, ads and share.
/// </summary>
public class CaseTests {

	const string PANEL = "GameUI/GamePanel(Clone)/";
	/// <summary>
	/// END and HOLDER are built on PANEL, so every end-screen and bottom-panel path lies under the
	/// game panel.
	/// </summary>
	const string END = PANEL + "CenterAnchor/EndScreen/StoryBG/Panel/";
	const string HOLDER = PANEL + "BottomAnchor/Panel/Holder/";
	const string INTRO = PANEL + "CenterAnchor/Intro/";
	const string CASE1 = "GameUI/Stages/QUOTES_0_1(Clone)/Board/";
	const string RIDDLE1 = "GameUI/Stages/RIDDLE_0_1(Clone)/Board/";
	const string POPUP = "GameUI/PopUpPanel(Clone)/";

	static void Open(string chapter, string grid, int stage) {
		Harness.Run("click " + MenuTests.CHAPTER + chapter);
		Harness.Wait(2f);
		// The grid name gives the scroll view and, with View changed to Grid, the grid inside it.
		// Stage 1 of RiddleView gives RiddleView/ScrollView/RiddleGrid/StageGrid0/StageItem1/0_1,
		// always on the first page.
		Harness.Run("click " + MenuTests.MENU + grid + "/ScrollView/" + grid.Replace("View", "Grid") + "/StageGrid0/StageItem" + stage + "/0_" + stage);
		Harness.Wait(3f);
	}

	/// <summary>Case 1 from the menu up to its board.</summary>
	static void PlayCase1() {
		MenuTests.StartMenu();
		Open("0", "QuotesView", 1);
		// This tap on the bottom collider hides it and shows the board.
		Harness.Run("click " + PANEL + "BottomAnchor/TapCollider");
		Harness.Wait(1f);
	}

	static void SolveCase1() {
		// Each of case 1's three rows has its block at column 0, and swiping all three right fills
		// the board. The 7 s covers the stamp, seen after 2.5 s, and the end screen, seen after 7
		// s, in the tests below.
		for (int row = 0; row < 3; row++) {
			Harness.Run("swipe " + CASE1 + "Grid(" + row + ",0)/Block2 right");
			Harness.Wait(0.5f);
		}
		Harness.Wait(7f);
	}

	/// <summary>Riddle 1 from the menu, through its new-kind intro, up to its own intro text.</summary>
	static void OpenRiddle1() {
		MenuTests.StartMenu();
		Open("1", "RiddleView", 1);
		// On a fresh start riddle 1 first shows the PARTNER_SAME intro, which must be dismissed
		// before its own intro text.
		Harness.Run("click GameUI/PARTNER_SAME_INTRO(Clone)/BtnGotIt");
		Harness.Wait(3f);
	}

	static void SolveRiddle1() {
		// The next-intro button leads from the intro text to the board. Then the partner at (0,0)
		// and the two plain blocks fill it.
		Harness.Run("click " + INTRO + "BtnNextIntro");
		Harness.Wait(2f);
		Harness.Run("swipe " + RIDDLE1 + "Grid(0,0)/PartnerSame3 right");
		Harness.Wait(0.5f);
		Harness.Run("swipe " + RIDDLE1 + "Grid(1,0)/Block3 right");
		Harness.Wait(0.5f);
		Harness.Run("swipe " + RIDDLE1 + "Grid(2,3)/Block3 left");
		Harness.Wait(5f);
	}

	static void Accuse(string suspect) {
		Harness.Run("click " + HOLDER + "Suspects/" + suspect + "/Judge");
		Harness.Wait(2f);
	}

	static List<string> Suspects() {
		// Suspects are known by their GameObject names, which the accusation path and the clue
		// text ("The <name> ...") both use.
		return ClueManager.instance.suspectGOList.Select(s => s.name).ToList();
	}

	static List<PopupClue> PinnedClues() {
		// Only popups active in the hierarchy count, so hidden clue popups under popup are left
		// out.
		return Harness.Find(PANEL + "CenterAnchor/popup").GetComponentsInChildren<PopupClue>()
			.Where(p => p.gameObject.activeInHierarchy).ToList();
	}

	static bool Active(string path) {
		// Tests activeInHierarchy, so a hidden parent makes a child count as hidden too.
		return MenuTests.Active(path);
	}

	[Fact]
	public void CaseShowsItsTextThenTheBoardPinsCluesUndoesAndAsksBeforeTheMenu() {
		MenuTests.StartMenu();
		Open("0", "QuotesView", 1);
		Assert.Equal("UNCOVER WHO STOLE THE ASHWORTH DIAMOND", Harness.Text(HOLDER + "LblUncover"));
		Assert.Equal("Case 1", Harness.Text(PANEL + "TopAnchor/TopPanel/LblLevelNumber"));
		Assert.Equal("3 Suspects have been identified.", Harness.Text(HOLDER + "LblSuspects"));
		Assert.True(Active(PANEL + "BottomAnchor/TapCollider/LblTapToStart"));
		// Before the tap the suspects are hidden and the tap-to-start label is shown.
		Assert.False(Active(HOLDER + "Suspects"));

		Harness.Run("click " + PANEL + "BottomAnchor/TapCollider");
		Harness.Wait(1f);
		Assert.False(Active(PANEL + "BottomAnchor/TapCollider"));
		Assert.True(Active(CASE1 + "Grid(0,1)"));

		// Each move pins a clue on one of the case's suspects; the notes list every lead.
		List<string> leads = new List<string>();
		for (int row = 0; row < 2; row++) {
			Harness.Run("swipe " + CASE1 + "Grid(" + row + ",0)/Block2 right");
			Harness.Wait(1f);
			// Each pass picks the one clue text that is new since the last pass, checks that it
			// names a case suspect as "The <name> ...", and expects the notes to hold every clue
			// so far, one per line.
			List<PopupClue> pinned = PinnedClues();
			Assert.Equal(row + 1, pinned.Count);
			string clue = pinned.Select(p => p.clueText).Single(t => !leads.Contains(t));
			Assert.Contains(Suspects(), name => clue.StartsWith("The " + name + " "));
			leads.Add(clue);
			Assert.Equal(string.Join("\n", leads), Harness.Text(HOLDER + "Notes/LblNoteText"));
		}
		Assert.Contains(ClueManager.instance.murderer, Suspects());

		// Undo takes every move back; the clues stay.
		Harness.Run("click " + PANEL + "TopRightAnchor/BtnUndo");
		Harness.Wait(1f);
		Assert.Equal(GridChild.AVAILABLE, Harness.Find(CASE1 + "Grid(0,1)").GetComponent<Grid>().childName);
		Assert.Equal(2, PinnedClues().Count);

		// Menu: no keeps playing, yes goes back to the stage list.
		Harness.Run("click " + PANEL + "TopLeftAnchor/BtnMenu");
		Harness.Wait(1f);
		Assert.Equal("Are you sure you want to go back to Menu?", Harness.Text(POPUP + "Label"));
		// No closes the popup and play goes on: a new swipe still fills (0,1).
		Harness.Run("click " + POPUP + "BtnNo");
		Harness.Wait(1f);
		Harness.Run("swipe " + CASE1 + "Grid(0,0)/Block2 right");
		Harness.Wait(1f);
		Assert.Equal(GridChild.DOT, Harness.Find(CASE1 + "Grid(0,1)").GetComponent<Grid>().childName);

		Harness.Run("click " + PANEL + "TopLeftAnchor/BtnMenu");
		Harness.Wait(1f);
		Harness.Run("click " + POPUP + "BtnYes");
		Harness.Wait(2f);
		// Yes removes the game panel and shows stage 1 on the cases list again.
		Assert.Null(GameObject.Find("GamePanel(Clone)"));
		Assert.True(Active(MenuTests.MENU + "QuotesView/ScrollView/QuotesGrid/StageGrid0/StageItem1/0_1"));
		Harness.NoErrors();
	}

	[Fact]
	public void SolvedCaseIsStampedThenTheMurdererIsGuiltyAndNextOpensCase2() {
		PlayCase1();
		for (int row = 0; row < 3; row++) {
			Harness.Run("swipe " + CASE1 + "Grid(" + row + ",0)/Block2 right");
			Harness.Wait(0.5f);
		}
		Harness.Wait(2.5f);
		// The stamp shows 2.5 s after the last swipe; the suspects come up 4.5 s later.
		Assert.True(Active(PANEL + "CenterAnchor/EndScreen/Stamp"));
		Harness.Wait(4.5f);

		// The end screen: the suspects to accuse, the murderer's traits in the notes.
		Assert.True(Active(HOLDER + "Suspects"));
		string murderer = ClueManager.instance.murderer;
		// Single throws unless exactly one suspect has the murderer's name; the murder notes list
		// that suspect's three traits, one per line.
		string[] traits = ClueManager.instance.suspectGOList.Single(s => s.name == murderer).GetComponent<Suspect>().traits.ToArray();
		Assert.Equal(string.Join("\n", traits), Harness.Text(PANEL + "CenterAnchor/EndScreen/StoryBG/MurderNotes/LblClue"));
		Assert.Equal(3, traits.Length);
		// Solving the board alone does not clear the stage. Only the right accusation clears it,
		// and that also unlocks case 2.
		Assert.False(SavedDataManager.instance.GetClearStages(GameMode.QUOTES, 0, 1));

		Accuse(murderer);
		Assert.Equal("Guilty as charged!", Harness.Text(END + "JudgePopUp/LblSuspect"));
		Assert.Equal("The " + murderer, Harness.Text(END + "JudgePopUp/LblSuspectName"));
		Assert.True(SavedDataManager.instance.GetClearStages(GameMode.QUOTES, 0, 1));
		Assert.False(SavedDataManager.StageIsLocked(GameMode.QUOTES, 0, 2));
		Assert.True(Active(END + "BtnNext"));
		// After a right accusation only Next is offered, not Skip.
		Assert.False(Active(END + "BtnSkip"));

		// Next: case 2 holds new kinds, whose intros come first.
		Harness.Run("click " + END + "BtnNext");
		Harness.Wait(2f);
		// Case 2's two intros are dismissed one right after the other, FIRST_BLOCK first.
		Harness.Run("click GameUI/FIRST_BLOCK_INTRO(Clone)/BtnGotIt");
		Harness.Run("click GameUI/ARROW_INTRO(Clone)/BtnGotIt");
		Harness.Wait(3f);
		Assert.Equal("Case 2", Harness.Text(PANEL + "TopAnchor/TopPanel/LblLevelNumber"));
		Assert.Equal("UNCOVER WHO POISONED THE COLONEL'S TEA", Harness.Text(HOLDER + "LblUncover"));
		// The judge popup from case 1 is faded to alpha 0 and no clues are pinned when case 2
		// begins.
		Assert.Equal(0f, Harness.Find(END + "JudgePopUp").GetComponent<UIWidget>().alpha);
		Assert.Empty(PinnedClues());
		Harness.NoErrors();
	}

	[Fact]
	public void WrongAccusationOffersRestartAndSkipWhichAsksForAnAd() {
		PlayCase1();
		SolveCase1();
		// Accuses the first suspect who is not the murderer.
		Accuse(Suspects().First(name => name != ClueManager.instance.murderer));
		Assert.Equal("You've accused the wrong person!", Harness.Text(END + "JudgePopUp/LblSuspect"));
		Assert.True(Active(END + "BtnRestart"));
		Assert.True(Active(END + "BtnSkip"));
		Assert.False(Active(END + "BtnNext"));
		// A wrong accusation leaves the stage uncleared and offers Restart and Skip instead of
		// Next.
		Assert.False(SavedDataManager.instance.GetClearStages(GameMode.QUOTES, 0, 1));

		// Skip asks first; the ad network answers "Failed" here.
		Harness.Run("click " + END + "BtnSkip");
		Harness.Wait(1f);
		Assert.Equal("Watch Ads?", Harness.Text(POPUP + "Label"));
		Harness.Run("click " + POPUP + "BtnYes");
		Harness.Wait(1f);
		Assert.Equal("Failed to connect with the network.\n\n Please try again later.", Harness.Text("GameUI/OkPopUpPanel(Clone)/LblDesc"));
		Harness.Run("click GameUI/OkPopUpPanel(Clone)/BtnOk");
		Harness.Wait(1f);
		Assert.Null(GameObject.Find("OkPopUpPanel(Clone)"));
		// currentStage counts from 0, so the failed ad leaves the game on case 1.
		Assert.Equal(0, GameManager.instance.currentStage);

		// A watched ad skips to case 2, unlocked but not cleared.
		Services.Ads.TestAnswer = "Finished";
		Harness.Run("click " + END + "BtnSkip");
		Harness.Wait(1f);
		Harness.Run("click " + POPUP + "BtnYes");
		Harness.Wait(2f);
		// The finished ad moves currentStage to 1, which is case 2. Case 1 stays uncleared, so
		// skipping never marks a stage cleared.
		Assert.Equal(1, GameManager.instance.currentStage);
		Assert.False(SavedDataManager.StageIsLocked(GameMode.QUOTES, 0, 2));
		Assert.False(SavedDataManager.instance.GetClearStages(GameMode.QUOTES, 0, 1));
		// The skip lands on case 2's first new-kind intro.
		Assert.True(Active("GameUI/FIRST_BLOCK_INTRO(Clone)"));
		Harness.NoErrors();
	}

	[Fact]
	public void RiddleShowsItsIntroThenTheBoardThenTheAnswerStarsAndNext() {
		OpenRiddle1();
		Assert.Equal("A note was left on the inspector's desk. Fill the board to read it.", Harness.Text(INTRO + "IntroText"));
		Assert.True(Active(INTRO + "BtnNextIntro"));
		Assert.Equal("Riddle 1", Harness.Text(PANEL + "TopAnchor/TopPanel/LblLevelNumber"));

		SolveRiddle1();
		// The end popup holds the riddle text and its answer, separated by a newline.
		Assert.Equal("The more you take, the more you leave behind. What am I?\nAnswer:FOOTSTEPS",
			Harness.Text(END + "RiddlePopup/LblRiddle"));
		for (int i = 1; i <= 6; i++) {
			Assert.True(Active(END + "RiddlePopup/Stars/Star" + i));
		}
		Assert.True(Active(END + "BtnNext"));
		// Unlike a case, a riddle is cleared, and the next one unlocked, on solving, with no
		// accusation.
		Assert.True(SavedDataManager.instance.GetClearStages(GameMode.RIDDLE, 0, 1));
		Assert.False(SavedDataManager.StageIsLocked(GameMode.RIDDLE, 0, 2));

		// Next: riddle 2, its new kinds' intros, then its own first text (the texts start over).
		Harness.Run("click " + END + "BtnNext");
		Harness.Wait(2f);
		// Riddle 2's intros come ARROW first, the reverse of case 2's order.
		Harness.Run("click GameUI/ARROW_INTRO(Clone)/BtnGotIt");
		Harness.Run("click GameUI/FIRST_BLOCK_INTRO(Clone)/BtnGotIt");
		Harness.Wait(3f);
		Assert.Equal("Riddle 2", Harness.Text(PANEL + "TopAnchor/TopPanel/LblLevelNumber"));
		Assert.Equal("A second note came with the morning post. Fill the board to read it.", Harness.Text(INTRO + "IntroText"));
		// The riddle popup from riddle 1 is faded to alpha 0 on riddle 2.
		Assert.Equal(0f, Harness.Find(END + "RiddlePopup").GetComponent<UIWidget>().alpha);
		Harness.NoErrors();
	}

	[Fact]
	public void NewKindIntroShowsOnlyTheFirstTime() {
		MenuTests.StartMenu();
		Open("1", "RiddleView", 1);
		Assert.True(Active("GameUI/PARTNER_SAME_INTRO(Clone)"));
		// While the new-kind intro is up, the riddle's own intro text is not shown yet.
		Assert.False(Active(INTRO + "IntroText"));

		Harness.Run("click GameUI/PARTNER_SAME_INTRO(Clone)/BtnGotIt");
		Harness.Wait(3f);
		Assert.Null(GameObject.Find("PARTNER_SAME_INTRO(Clone)"));
		// The text shown after the intro is kept so that the replay after the restart can be
		// compared with it.
		string first = Harness.Text(INTRO + "IntroText");
		Assert.Equal("A note was left on the inspector's desk. Fill the board to read it.", first);

		// The next start of the game, the same riddle: no intro.
		Engine.LoadScene(0);
		Harness.Wait(7f);
		Open("1", "RiddleView", 1);
		Assert.Null(GameObject.Find("PARTNER_SAME_INTRO(Clone)"));
		Assert.Equal(first, Harness.Text(INTRO + "IntroText"));
		Harness.NoErrors();
	}

	[Fact]
	public void LeavingDuringANewKindIntroPutsTheIntroAway() {
		MenuTests.StartMenu();
		Open("1", "RiddleView", 1);
		// The escape key during the intro brings up the popup; Yes returns to the riddles list and
		// removes the intro.
		Harness.Run("key escape");
		Harness.Wait(1f);
		Harness.Run("click " + POPUP + "BtnYes");
		Harness.Wait(3f);
		Assert.Null(GameObject.Find("PARTNER_SAME_INTRO(Clone)"));
		Assert.True(Active(MenuTests.MENU + "RiddleView"));
		Harness.NoErrors();
	}

	[Fact]
	public void ShareHidesNextAndShareUntilItCompletes() {
		OpenRiddle1();
		SolveRiddle1();
		// Sends OnClick straight to the share button with no wait, so Next and Share can be seen
		// hidden before the share completes; 0.2 s later both are back.
		UICamera.Notify(Harness.Find(END + "BtnFBShare"), "OnClick", null);
		Assert.False(Active(END + "BtnNext"));
		Assert.False(Active(END + "BtnFBShare"));
		Harness.Wait(0.2f);
		Assert.True(Active(END + "BtnNext"));
		Assert.True(Active(END + "BtnFBShare"));
		Harness.NoErrors();
	}

	[Fact]
	public void EveryFifthUndoAndEveryTenthNextAskForAnAd() {
		PlayCase1();
		for (int undo = 1; undo <= 5; undo++) {
			Harness.Run("swipe " + CASE1 + "Grid(0,0)/Block2 right");
			Harness.Wait(0.5f);
			Harness.Run("click " + PANEL + "TopRightAnchor/BtnUndo");
			Harness.Wait(0.5f);
			// Shown stays 0 through undos 1 to 4 and becomes 1 on the fifth.
			Assert.Equal(undo == 5 ? 1 : 0, Services.Ads.Shown);
		}

		// Case 1 played as the tenth case: its next asks for an ad (case 11 is not shipped, so it fails to load).
		SolveCase1();
		Accuse(ClueManager.instance.murderer);
		// currentStage 9 is the tenth case, counting from 0. Shown is checked at once, with no
		// wait after Next.
		GameManager.instance.currentStage = 9;
		Harness.Run("click " + END + "BtnNext");
		Assert.Equal(2, Services.Ads.Shown);
	}
}
