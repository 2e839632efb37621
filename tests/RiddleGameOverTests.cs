/*
 * Pushes the riddle and game-over states onto Game directly and plays them with typed text and
 * clicks, checking the GameManager fields they change and the state shown after Back. Each of
 * these tests starts from the menu. The last two tests run the tools ResetSavedData and
 * UpdateUIManager on objects built in the test and step or call them directly.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The riddle and game-over screens, pushed through Game as nothing in the game pushes them first,
/// and the editor tools as a caller uses them.
/// </summary>
public class RiddleGameOverTests {

	const string RIDDLE = "GameUI/RiddlePanel(Clone)/CenterAnchor/";
	const string OVER = "GameUI/GameOverPanel(Clone)/";

	static void Answer(string text) {
		// The text is typed into the field first, and Enter then submits whatever the field holds.
		Harness.Run("type " + RIDDLE + "InputField " + text);
		Harness.Run("click " + RIDDLE + "BtnEnter");
	}

	[Fact]
	public void RiddleTakesTheExactAnswerThenShowsTheNextAndStartsOver() {
		MenuTests.StartMenu();
		Game.instance.PushState(GameStateType.RIDDLE);
		Harness.Wait(0.5f);
		Assert.True(MenuTests.Active(RIDDLE + "Stages/Riddle1"));
		Assert.False(MenuTests.Active(RIDDLE + "Stages/Riddle2"));

		// Not the whole answer: nothing happens.
		Answer("footstep");
		// The 4 s wait is longer than the 3 s a right answer takes to move on, so an unchanged
		// stage shows the answer was refused.
		Harness.Wait(4f);
		Assert.Equal(0, GameManager.instance.riddleStage);
		Assert.Equal("The more you take, the more you leave behind. What am I?", Harness.Text(RIDDLE + "Stages/Riddle1/LblRiddle"));

		// Typed in lower case: upper-cased, right; the answer shows, 3 s later the next riddle.
		Answer("footsteps");
		Assert.Equal("FOOTSTEPS", Harness.Text(RIDDLE + "InputField/Label"));
		Assert.Equal("FOOTSTEPS", Harness.Text(RIDDLE + "Stages/Riddle1/LblRiddle"));
		// The 3.5 s wait is half a second past the 3 s delay, so riddleStage has moved to 1 by the
		// check.
		Harness.Wait(3.5f);
		Assert.Equal(1, GameManager.instance.riddleStage);
		Assert.True(MenuTests.Active(RIDDLE + "Stages/Riddle2"));

		// Past the last riddle it starts over.
		Answer("Piano");
		// The second riddle is the last, so answering it wraps riddleStage back to 0.
		Harness.Wait(3.5f);
		Assert.Equal(0, GameManager.instance.riddleStage);
		Assert.True(MenuTests.Active(RIDDLE + "Stages/Riddle1"));

		// Back changes the state: the riddle state ends, a menu is on top.
		Harness.Run("click GameUI/RiddlePanel(Clone)/TopLeftAnchor/BtnBack");
		Harness.Wait(1f);
		// Neither the state object named RIDDLE nor the riddle panel is left in the scene.
		Assert.Null(GameObject.Find("RIDDLE"));
		Assert.Null(GameObject.Find("RiddlePanel(Clone)"));
		Assert.True(StageSelectState.instance.gameObject.activeInHierarchy);
		Harness.NoErrors();
	}

	[Fact]
	public void GameOverRetryKeepsTheStageNextAdvancesBackGoesToTheMenu() {
		MenuTests.StartMenu();
		Harness.Run("click " + MenuTests.CHAPTER + "0");
		Harness.Wait(2f);
		// Opening chapter 0's first stage gives GAME_OVER a current stage, which is 0.
		Harness.Run("click " + MenuTests.MENU + "QuotesView/ScrollView/QuotesGrid/StageGrid0/StageItem1/0_1");
		Harness.Wait(2f);
		GameManager gm = GameManager.instance;
		// movesUsed is set by hand so the move count in the description can be checked.
		gm.movesUsed = 7;

		Game.instance.PushState(GameStateType.GAME_OVER);
		Harness.Wait(1f);
		// The label shows one more than currentStage, so stage 0 reads "1".
		Assert.Equal("1", Harness.Text(OVER + "CenterAnchor/LblStageNumber"));
		Assert.Equal("You finished this stage in 7 moves!", Harness.Text(OVER + "CenterAnchor/LblDesc"));
		// Retry keeps currentStage and sets movesUsed back to 0.
		Harness.Run("click " + OVER + "CenterAnchor/BtnRetry");
		Harness.Wait(1f);
		Assert.Equal(0, gm.currentStage);
		Assert.Equal(0, gm.movesUsed);
		Assert.Null(GameObject.Find("GAME_OVER"));
		Assert.True(InGameState.instance.gameObject.activeInHierarchy);

		Game.instance.PushState(GameStateType.GAME_OVER);
		Harness.Wait(1f);
		// Next raises currentStage by one.
		Harness.Run("click " + OVER + "CenterAnchor/BtnNext");
		Harness.Wait(1f);
		Assert.Equal(1, gm.currentStage);
		Assert.True(InGameState.instance.gameObject.activeInHierarchy);

		Game.instance.PushState(GameStateType.GAME_OVER);
		Harness.Wait(1f);
		Harness.Run("click " + OVER + "TopLeftAnchor/BtnBack");
		Harness.Wait(1f);
		Assert.Null(GameObject.Find("GAME_OVER"));
		Assert.True(StageSelectState.instance.gameObject.activeInHierarchy);
		Harness.NoErrors();
	}

	[Fact]
	public void ResetSavedDataClearsEveryKeyOnItsNextUpdate() {
		Engine.Reset();
		PlayerPrefs.SetInt("SFX_ON", 0);
		ResetSavedData tool = new GameObject("Tool").AddComponent<ResetSavedData>();
		// An update with reset false leaves the key in place.
		Engine.Step(0.1f);
		Assert.True(PlayerPrefs.HasKey("SFX_ON"));

		// Setting reset makes the next update delete every key and clear the flag.
		tool.reset = true;
		Engine.Step(0.1f);
		Assert.False(PlayerPrefs.HasKey("SFX_ON"));
		Assert.False(tool.reset);
		Harness.NoErrors();
	}

	[Fact]
	public void UpdateStagesNamesAndParentsEachStage() {
		Harness.StartGame();
		UpdateUIManager manager = new GameObject("Stages").AddComponent<UpdateUIManager>();
		for (int n = 1; n <= 2; n++) {
			// Instantiate appends "(Clone)" to each copy's name, and position and scale are moved
			// off their defaults so the check shows UpdateStages resets them.
			GameObject stage = Object.Instantiate(Resources.Load("Prefabs/StageModes/QUOTES/0/QUOTES_0_" + n)) as GameObject;
			stage.transform.localPosition = new Vector3(40f, 40f, 0f);
			stage.transform.localScale = Vector3.one * 2f;
			manager.stagesToUpdate.Add(stage);
		}

		// UpdateStages strips the suffix, parents each stage under the manager, and sets scale to
		// one and position to zero.
		manager.UpdateStages();
		for (int n = 1; n <= 2; n++) {
			Transform stage = manager.stagesToUpdate[n - 1].transform;
			Assert.Equal("QUOTES_0_" + n, stage.name);
			Assert.Same(manager.transform, stage.parent);
			Assert.Equal(Vector3.one, stage.localScale);
			Assert.Equal(Vector3.zero, stage.localPosition);
		}
		Harness.NoErrors();
	}
}
