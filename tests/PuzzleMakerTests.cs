/*
 * Drives the puzzle maker as a player would, through harness commands. Helpers save puzzles, open
 * the list or the editor, drag pieces by a computed delta, click, and read popups. Each test then
 * checks the UI text, the editor's item list or the saved data. Paths are joined from the
 * constants, so a prefix ending in a slash takes a child name directly. Editor cells are named
 * "row_column" and board cells "Grid(row,column)". Every helper waits after its command before
 * anything is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Puzzled;

/// <summary>
/// The puzzle maker from the menu's chapter "2": your puzzles, the editor, the preview and the size
/// table, then the editor's rules.
/// </summary>
public class PuzzleMakerTests {

	const string LIST = "GameUI/YourPuzzlePanel(Clone)";
	const string PAGES = LIST + "/CenterAnchor/HorizontalScroll/";
	const string EDITOR = "GameUI/CreatePuzzlePanel_2(Clone)/";
	const string GRID = EDITOR + "CenterAnchor/Grid";
	const string CELL = GRID + "/";
	const string ITEM = EDITOR + "CenterAnchor/ScrollView/UIGrid/Item";
	const string VARIANT = EDITOR + "PuzzleItemPanel(Clone)/Contents/Buttons/";
	const string BOARD = EDITOR + "CenterAnchor/Stage/Board/";
	const string PREVIEW = "GameUI/PuzzlePreviewPanel(Clone)/";
	const string POPUP = "GameUI/PopUpPanel(Clone)/";

	/// <summary>A 3x3 puzzle, one kind number a cell in row order (a block holds one dot).</summary>
	static string Puzzle(string kinds) {
		// Each character becomes an item [kind, 0, 1], and the string is padded with '0' to nine
		// cells, so "21" gives [2,0,1],[1,0,1] and then seven [0,0,1].
		return "{\"row\":3,\"column\":3,\"item_list\":[" + string.Join(",", kinds.PadRight(9, '0').Select(k => "[" + k + ",0,1]")) + "]}";
	}

	/// <summary>
	/// TWO ("210021") puts a kind-2 cell at 0,0 and at 1,1, each with a kind-1 cell to its right,
	/// and the preview test needs two swipes to finish it.
	/// </summary>
	static readonly string RIGHT = Puzzle("21"), DOWN = Puzzle("2001"), LEFT = Puzzle("12"), TWO = Puzzle("210021");

	/// <summary>Your puzzles from the menu, with these 3x3 puzzles saved.</summary>
	static void OpenList(params string[] saved) {
		MenuTests.StartMenu();
		foreach (string json in saved) {
			// The puzzles are saved after the menu starts and before the chapter is opened, so the
			// list already holds them when it is built.
			SavedDataManager.SavePuzzle(json, 3);
		}
		Harness.Run("click " + MenuTests.CHAPTER + "2");
		Harness.Wait(2f);
	}

	static void OpenEditor() {
		OpenList();
		Harness.Run("click " + LIST + "/TopRightAnchor/BtnCreate");
		Harness.Wait(2f);
	}

	/// <summary>Drags an item by (dx, dy) as a finger does: many small moves.</summary>
	static void DragBy(string path, Vector2 delta) {
		// Invariant formatting keeps '.' as the decimal separator in the command, whatever the
		// current culture is.
		Harness.Run(FormattableString.Invariant($"drag {path} {delta.x} {delta.y}"));
		Harness.Wait(0.5f);
	}

	/// <summary>Drags the scroll item of a kind onto a cell of the editor's board.</summary>
	static void Place(string kind, string cell) {
		// The delta is the world-space gap from the scroll item to the target cell, times 568
		// (1136 / 2); z is dropped when it is passed on.
		Vector3 d = (Harness.Find(CELL + cell).transform.position - Harness.Find(ITEM + kind).transform.position) * (1136f / 2f);
		DragBy(ITEM + kind, new Vector2(d.x, d.y));
	}

	static void Click(string path, float wait = 1f) {
		Harness.Run("click " + path);
		Harness.Wait(wait);
	}

	/// <summary>Reads the popup's question and answers it (yes, no, or ok).</summary>
	static string Answer(string button) {
		// The short wait lets the popup appear, and its text is taken before the click that
		// answers it.
		Harness.Wait(0.5f);
		string text = Harness.Text(POPUP + "Label");
		Click(POPUP + button);
		return text;
	}

	static string Label(string path) {
		return Harness.Text(EDITOR + "CenterAnchor/" + path);
	}

	static List<object> Items() {
		// Each item is a list [kind number, direction number, dot count], in row order over the
		// whole grid.
		return (List<object>)Harness.Find(GRID).GetComponent<CreateGridController>().GridData["item_list"];
	}

	static GridChild Kind(object item) {
		return SavedDataManager.GridName((int)((List<object>)item)[0]);
	}

	static List<object> Saved(int index) {
		// The second argument is the size, so this index counts only the 3x3 puzzles.
		return (List<object>)((Dictionary<string, object>)SavedDataManager.SavedPuzzleWithIndex(index, 3))["item_list"];
	}

	/// <summary>Plays the editor's or the preview's board: swipes the block in a cell ("row,column").</summary>
	static void SwipeBlock(string board, string direction, string cell = "0,0") {
		// The block is taken to be the cell's first child, and the swipe is sent to that child by
		// its name.
		Transform block = Harness.Find(board + "Grid(" + cell + ")").transform.GetChild(0);
		Harness.Run("swipe " + board + "Grid(" + cell + ")/" + block.name + " " + direction);
		Harness.Wait(1f);
	}

	/// <summary>Places a block and an empty cell right of it, solves, plays and answers the save question.</summary>
	static void BuildSolveAndSave() {
		Place("Block", "0_0");
		Place("Available", "0_1");
		// Solve switches the editor to playing its board; swiping the block right onto the empty
		// cell then solves it and brings up the save question.
		Click(EDITOR + "BottomRightAnchor/BtnSolve");
		SwipeBlock(BOARD, "right");
		Assert.Equal("Puzzle Solved!\n\nDo you want to save your Puzzle?", Answer("BtnYes"));
		Harness.Wait(1f);
	}

	[Fact]
	public void YourPuzzlesListsEachSizeSwipesPagesAndGoesBack() {
		// One saved 3x3 puzzle shows as item "1" on the first page, while each of the four larger
		// sizes shows its empty-table panel.
		OpenList(RIGHT);
		YourPuzzleView view = Harness.Find(LIST).GetComponent<YourPuzzleView>();
		Assert.Equal("1", Harness.Text(PAGES + "3x3/VerticalScroll/Grid/PuzzleItem_1/Button/Label"));
		foreach (string size in new[] { "4x4", "5x5", "6x6", "7x7" }) {
			Assert.Equal(size, Harness.Text(PAGES + size + "/LblType"));
			Assert.True(Harness.Find(PAGES + size + "/EmptyTablePanel(Clone)").activeInHierarchy);
		}
		Assert.Equal(1f, view.EllipseList[0].alpha);

		// Swiping left moves to page 1 (4x4): the clip offset becomes 640, and only the second of
		// the five page dots stays at full alpha.
		Harness.Run("swipe " + PAGES + "3x3/DragView left");
		Harness.Wait(1f);
		Assert.Equal(1, view.CurrentGridIndex);
		Assert.Equal(640f, view.HorizontalScroll.clipOffset.x, 0);
		Assert.Equal(new[] { .3f, 1f, .3f, .3f, .3f }, view.EllipseList.Select(e => e.alpha));

		Click(LIST + "/TopLeftAnchor/BtnBack");
		Assert.True(MenuTests.Active(MenuTests.CHAPTER + "2"));
		Harness.NoErrors();
	}

	[Fact]
	public void EditorPlacesReplacesRemovesCountsAndResets() {
		OpenList();
		// Moving to the 4x4 page first makes Create open a 4x4 editor, which is why the item list
		// has 16 entries.
		Harness.Run("swipe " + PAGES + "3x3/DragView left");
		Harness.Wait(1f);
		Click(LIST + "/TopRightAnchor/BtnCreate", 2f);
		Assert.Equal("Create", Label("Title"));
		Assert.Equal(16, Items().Count);

		Place("Block", "0_0");
		Assert.True(Harness.Find(VARIANT + "Blocks").activeInHierarchy);
		// By the left edge the popup's body moves right, in from the edge.
		Assert.Equal(70f, Harness.Find(EDITOR + "PuzzleItemPanel(Clone)/Contents/BG").transform.localPosition.x);
		// Choosing Block3 gives the block three dots, read back later from the item's third entry.
		Click(VARIANT + "Blocks/Block3");
		Place("Available", "0_1");
		Place("Available", "1_1");
		Assert.Equal(new[] { "3", "2" }, new[] { Label("Dot/LblDotCount"), Label("Available/LblAvailableCount") });
		// The item list follows the cells in row order.
		Assert.Equal(new[] { GridChild.BLOCK, GridChild.AVAILABLE, GridChild.NULL, GridChild.NULL, GridChild.NULL, GridChild.AVAILABLE },
			Items().Take(6).Select(Kind));
		// With 4 columns, cell 1_1 is item 1 * 4 + 1 = 5, so the sixth item is AVAILABLE; item 0's
		// third entry holds the three dots chosen above.
		Assert.Equal(3, (int)((List<object>)Items()[0])[2]);

		// A dropped piece replaces the one there; one dropped off the board goes.
		Place("Obstacle", "0_1");
		// A move of 900 up carries the piece past the top of the board, which takes it off.
		DragBy(CELL + "1_1/ItemAvailable(Clone)", new Vector2(0f, 900f));
		// A cell keeps at most one piece: 0_1 holds only the obstacle and 1_1 is now empty.
		Assert.Equal(new[] { 1, 0 }, new[] { Harness.Find(CELL + "0_1").transform.childCount, Harness.Find(CELL + "1_1").transform.childCount });
		Assert.Equal(new[] { GridChild.OBSTACLE, GridChild.NULL }, new[] { Kind(Items()[1]), Kind(Items()[5]) });
		Assert.Equal(new[] { "4", "0" }, new[] { Label("Dot/LblDotCount"), Label("Available/LblAvailableCount") });

		// Reset sets every item back to NULL and the dot count back to 0.
		Click(EDITOR + "BottomAnchor/BtnReset");
		Assert.All(Items(), item => Assert.Equal(GridChild.NULL, Kind(item)));
		Assert.Equal("0", Label("Dot/LblDotCount"));

		Place("Available", "2_2");
		// Back asks to confirm leaving, and answering yes returns to your puzzles.
		Click(EDITOR + "BottomLeftAnchor/BtnBack");
		Assert.Equal("Are you sure you want exit?", Answer("BtnYes"));
		Assert.True(Harness.Find(LIST).activeInHierarchy);
		Harness.NoErrors();
	}

	[Fact]
	public void EditorSolvesSavesAndRefusesTheSamePuzzleTwice() {
		OpenEditor();
		// An empty board is refused on solve, and so is a single teleport, whose message asks for
		// its pair.
		Click(EDITOR + "BottomRightAnchor/BtnSolve");
		Assert.Equal("No puzzle to save.", Answer("BtnOk"));
		Place("Teleport", "2_2");
		Click(EDITOR + "BottomRightAnchor/BtnSolve");
		Assert.Equal("Carriage works with pair.", Answer("BtnOk"));
		Click(EDITOR + "BottomAnchor/BtnReset");

		BuildSolveAndSave();
		// The save adds one 3x3 puzzle whose first row is block, available, empty, and the list
		// shows it as item 1.
		Assert.Equal(1, SavedDataManager.SavedPuzzleCount(3));
		Assert.Equal(new[] { GridChild.BLOCK, GridChild.AVAILABLE, GridChild.NULL }, Saved(0).Take(3).Select(Kind));
		Assert.True(Harness.Find(PAGES + "3x3/VerticalScroll/Grid/PuzzleItem_1").activeInHierarchy);

		// Building the same puzzle again is refused after the save question, and the count stays
		// at 1.
		Click(LIST + "/TopRightAnchor/BtnCreate", 2f);
		BuildSolveAndSave();
		Assert.Equal("This puzzle already exist!", Answer("BtnOk"));
		Assert.Equal(1, SavedDataManager.SavedPuzzleCount(3));

		// Edit leaves play and shows the editing grid again under the "Create" title.
		Click(EDITOR + "BottomRightAnchor/BtnEdit");
		Assert.Equal("Create", Label("Title"));
		Assert.True(Harness.Find(GRID).activeInHierarchy);
		Assert.False(Harness.Find(EDITOR + "CenterAnchor/Stage").activeInHierarchy);
		Harness.NoErrors();
	}

	[Fact]
	public void EditorRefusesABlockBeforeTheLampWithItsMessage() {
		OpenEditor();
		// The first block sits in row 0 and a second block in row 1, each with an empty cell to
		// its right.
		Place("FirstBlock", "0_0");
		Place("Available", "0_1");
		Place("Block", "1_0");
		Place("Available", "1_1");
		Click(EDITOR + "BottomRightAnchor/BtnSolve");
		// Swiping the row-1 block before the first block brings up the message and spends no dot.
		SwipeBlock(BOARD, "right", "1,0");
		Assert.Equal("Lamp should be moved first!", Harness.Text("GameUI/OkPopUpPanel(Clone)/LblDesc"));
		Assert.Equal(0, GameManager.instance.usedDotCount);

		// A second tap on ok while the message slides away does not answer it again.
		System.IO.TextWriter console = Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		// Console output is captured only around the two clicks and is put back before the check.
		Console.SetOut(log);
		Harness.Run("click GameUI/OkPopUpPanel(Clone)/BtnOk");
		Harness.Run("click GameUI/OkPopUpPanel(Clone)/BtnOk");
		Console.SetOut(console);
		// Split returns one more part than there are matches, so 2 parts means the line was
		// written once.
		Assert.Equal(2, log.ToString().Split("POP firstblock popup").Length);
		Harness.NoErrors();
	}

	[Fact]
	public void PreviewPlaysResetsAndGoesOnPastTheLast() {
		OpenList(TWO, DOWN);
		// The first item opens the preview as "Puzzle 1"; one swipe uses a dot and Reset gives it
		// back.
		Click(PAGES + "3x3/VerticalScroll/Grid/PuzzleItem_1/Button", 2f);
		Assert.Equal("Puzzle 1", Harness.Text(PREVIEW + "TopAnchor/Title"));
		SwipeBlock(PREVIEW + "CenterAnchor/Stage/Board/", "right");
		Assert.Equal(1, GameManager.instance.usedDotCount);
		Click(PREVIEW + "BottomAnchor/BtnReset");
		Assert.Equal(0, GameManager.instance.usedDotCount);
		// Every fifth reset asks for an ad.
		for (int reset = 2; reset <= 5; reset++) {
			// The first reset came above, and each check runs before its click, so the count is
			// still 0 after the fourth reset and 1 after the fifth.
			Assert.Equal(0, Services.Ads.Shown);
			Click(PREVIEW + "BottomAnchor/BtnReset");
		}
		Assert.Equal(1, Services.Ads.Shown);

		// TWO's blocks at 0,0 and 1,1 are swiped in turn, and the long wait lets the end screen
		// show before its star is checked.
		SwipeBlock(PREVIEW + "CenterAnchor/Stage/Board/", "right");
		SwipeBlock(PREVIEW + "CenterAnchor/Stage/Board/", "right", "1,1");
		Harness.Wait(5f);
		Assert.True(Harness.Find(PREVIEW + "CenterAnchor/EndScreen/StoryBG/Stars/Star6").activeInHierarchy);
		Click(PREVIEW + "CenterAnchor/EndScreen/BtnNext");
		Assert.Equal("Puzzle 2", Harness.Text(PREVIEW + "TopAnchor/Title"));

		// DOWN's block moves into the empty cell below it; Next past the last saved puzzle returns
		// to the list.
		SwipeBlock(PREVIEW + "CenterAnchor/Stage/Board/", "down");
		Harness.Wait(5f);
		Click(PREVIEW + "CenterAnchor/EndScreen/BtnNext", 2f);
		Assert.True(Harness.Find(LIST).activeInHierarchy);
		Harness.NoErrors();
	}

	[Fact]
	public void PreviewEditReplacesAndDeleteKeepsTheOthersInOrder() {
		OpenList(RIGHT, LEFT, Puzzle("0021"));
		// The second item is LEFT, whose kind-2 cell at 0_1 reads back as a block.
		Click(PAGES + "3x3/VerticalScroll/Grid/PuzzleItem_2/Button", 2f);
		Click(PREVIEW + "BottomAnchor/BtnEdit", 2f);
		Assert.Equal("Edit", Label("Title"));
		Assert.Equal(GridChild.BLOCK, Kind(Items()[1]));

		// Puzzle 2 becomes the block above an empty cell, is solved and saved in its place.
		DragBy(CELL + "0_0/DraggableGridContainer(Clone)", new Vector2(120f, -120f));
		// The drag of (120, -120) carried the piece at 0_0 to 1_1, below the block, which the
		// saved item list confirms.
		Click(EDITOR + "BottomRightAnchor/BtnSolve");
		// Swiping the block down solves it, and yes saves it back in the second slot, so the count
		// stays 3 and the preview stays on "Puzzle 2".
		SwipeBlock(BOARD, "down", "0,1");
		Answer("BtnYes");
		Harness.Wait(1f);
		Assert.Equal("Puzzle 2", Harness.Text(PREVIEW + "TopAnchor/Title"));
		Assert.Equal(3, SavedDataManager.SavedPuzzleCount(3));
		// Item 4 is cell 1_1 (1 * 3 + 1), where the moved piece landed.
		Assert.Equal(new[] { GridChild.NULL, GridChild.BLOCK, GridChild.NULL, GridChild.NULL, GridChild.AVAILABLE }, Saved(1).Take(5).Select(Kind));

		// After puzzle 2 is deleted the first keeps its place and the third moves up to index 1,
		// leaving two items in the list.
		Click(PREVIEW + "BottomAnchor/BtnDelete");
		Assert.Equal("Are you sure you want to delete your Puzzle?", Answer("BtnYes"));
		Assert.True(Harness.Find(LIST).activeInHierarchy);
		Assert.Equal(GridChild.BLOCK, Kind(Saved(0)[0]));
		Assert.Equal(new[] { GridChild.NULL, GridChild.NULL, GridChild.BLOCK, GridChild.AVAILABLE }, Saved(1).Take(4).Select(Kind));
		Assert.Equal(2, Harness.Find(PAGES + "3x3/VerticalScroll/Grid").transform.childCount);
		Harness.NoErrors();
	}

	[Fact]
	public void SizeTableOpensTheEditorAtItsSizeAndGoesBack() {
		OpenList();
		// The table state is pushed straight onto Game; Back leaves YOUR_PUZZLE as the last state
		// object under GameUI.
		MonoSingleton<Game>.instance.PushState(GameStateType.CREATE_PUZZLE_TABLE);
		Click("GameUI/CreatePuzzleTablePanel(Clone)/TopLeftAnchor/BtnBack");
		Assert.Equal("YOUR_PUZZLE", Harness.Find("GameUI").transform.Cast<Transform>().Last(t => t.GetComponent<BasicGameState>() != null).name);

		MonoSingleton<Game>.instance.PushState(GameStateType.CREATE_PUZZLE_TABLE);
		// Choosing 5x5 in the table opens the editor with 25 items.
		Click("GameUI/CreatePuzzleTablePanel(Clone)/CenterAnchor/ScrollViewPanel/ScrollView/UIGrid/5x5", 2f);
		Assert.Equal(25, Items().Count);
		Harness.NoErrors();
	}

	[Fact]
	public void TeleportsAndPartnersNeedTheirPair() {
		OpenEditor();
		Place("Teleport", "0_0");
		Place("Teleport", "2_2");
		// With both teleports placed the scroll item fades to 0.4, compared to 3 decimals;
		// removing one brings it back to 1.
		Assert.Equal(0.4f, Harness.Find(ITEM + "Teleport").GetComponent<UIWidget>().alpha, 3);
		DragBy(CELL + "2_2/ClonedItem", new Vector2(0f, 900f));
		Assert.Equal(1f, Harness.Find(ITEM + "Teleport").GetComponent<UIWidget>().alpha, 3);
		Click(EDITOR + "BottomAnchor/BtnReset");

		// A lone partner piece is refused on solve, as the lone teleport was.
		Place("PartnerOpp", "0_0");
		Click(EDITOR + "BottomRightAnchor/BtnSolve");
		Assert.Equal("Scale works with pair.", Answer("BtnOk"));
		Harness.NoErrors();
	}
}
