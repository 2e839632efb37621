/*
 * Drives the running game through Harness commands (click, swipe) given by object path, with a
 * wait after each one, and then reads the board back from its GridMaker as a token map, as count
 * labels, or as dot and line positions. The static board path is set by PlayCase or Preview, and
 * every helper reaches the board through Board, so one of those two must run before any helper.
 * PlayCase comes in through the menu with saved progress. Preview builds a puzzle as JSON, saves
 * it and pushes the preview state. Each test ends with Harness.NoErrors.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The board: the tutorial on a first start, the shipped cases played from the menu, and the rules
/// of DotController on boards built from saved puzzles in the puzzle preview.
/// </summary>
public class BoardTests {

	/// <summary>
	/// Object paths under GameUI for the harness commands; each ends in '/' so that a child name
	/// can be appended.
	/// </summary>
	const string MENU = "GameUI/StageSelectPanel(Clone)/";
	const string GAME = "GameUI/GamePanel(Clone)/";
	const string PREVIEW = "GameUI/PuzzlePreviewPanel(Clone)/";

	// A cell by its token in the maps below; blocks add their dots, arrows and teleports a direction.
	static readonly Dictionary<char, GridChild> Kinds = new Dictionary<char, GridChild> {
		{ '.', GridChild.AVAILABLE }, { 'o', GridChild.DOT }, { '-', GridChild.NULL }, { 'w', GridChild.WORMHOLE_CELL },
		{ 'x', GridChild.BLOCKING_CELL }, { 'd', GridChild.DESIGNATED_CELL }, { 'A', GridChild.ARROW }, { 'T', GridChild.TELEPORT },
		{ 'B', GridChild.BLOCK }, { 'F', GridChild.FIRST_BLOCK }, { 'D', GridChild.DESIGNATED },
		{ 'S', GridChild.PARTNER_SAME }, { 'O', GridChild.PARTNER_OPP } };
	/// <summary>
	/// The index in this string is the direction number that Preview writes: '^' is 0, 'v' 1,
	/// '&lt;' 2 and '&gt;' 3. A suffix that is not found, or an empty one (IndexOf("") is 0), also
	/// gives 0.
	/// </summary>
	const string DIRECTIONS = "^v<>";

	// The board being played: its path, ending in '/'.
	static string board;

	#region Helpers
	/// <summary>
	/// Looks the board up again on every use, by its path without the trailing slash, so it always
	/// follows whichever board PlayCase or Preview set last.
	/// </summary>
	static GridMaker Board { get { return Harness.Find(board.TrimEnd('/')).GetComponent<GridMaker>(); } }

	static Transform Block(int row, int column) {
		// Takes the cell's first child as its block; BlockPath takes the block's name from this
		// child.
		return Board.gridArray[row, column].transform.GetChild(0);
	}

	static string BlockPath(int row, int column) {
		// For example, (0,0) on the tutorial board gives
		// GameUI/TutorialPanel(Clone)/Board/Grid(0,0)/ followed by the block's name.
		return board + "Grid(" + row + "," + column + ")/" + Block(row, column).name;
	}

	static void Swipe(int row, int column, string direction) {
		// The one-second wait after each action lets the move play out before the next step reads
		// the board.
		Harness.Run("swipe " + BlockPath(row, column) + " " + direction);
		Harness.Wait(1f);
	}

	static void Click(int row, int column) {
		Harness.Run("click " + BlockPath(row, column));
		Harness.Wait(1f);
	}

	/// <summary>The kinds of the cells now, a token a cell, rows between '/'.</summary>
	static string Map() {
		StringBuilder map = new StringBuilder();
		for (int row = 0; row < Board.rowCount; row++) {
			// Rows are joined with '/', so a 3x3 board reads like "B../B../..B".
			map.Append(row > 0 ? "/" : "");
			for (int column = 0; column < Board.columnCount; column++) {
				// Every kind is tried for each cell. A kind that is missing from Kinds appends
				// nothing, so that row comes out shorter.
				foreach (KeyValuePair<char, GridChild> kind in Kinds) {
					if (kind.Value == Board.gridArray[row, column].childName) {
						map.Append(kind.Key);
					}
				}
			}
		}
		return map.ToString();
	}

	static string Count(int row, int column) {
		// The block's count label, read as text: case 1's first block reads "2" before its move
		// and "0" after it.
		return Block(row, column).Find("CountLbl(Clone)").GetComponent<UILabel>().text;
	}

	/// <summary>Dot i of the block shows on the i-th cell given and Line i reaches it.</summary>
	static void AssertDrawn(int row, int column, params int[] cells) {
		// cells holds row and column pairs, so cells.Length / 2 dots are checked; Dot1 and Line1
		// belong to the first pair.
		for (int i = 0; i < cells.Length / 2; i++) {
			Transform dot = Block(row, column).Find("Dot" + (i + 1));
			Line line = Block(row, column).Find("Line" + (i + 1)).GetComponent<Line>();
			Vector3 cell = Board.gridArray[cells[2 * i], cells[2 * i + 1]].transform.position;
			Vector3 end = line.line.GetPosition(1);
			Assert.True(dot.gameObject.activeSelf && line.gameObject.activeSelf);
			Assert.True(Vector3.Distance(dot.position, cell) < 1e-4f);
			// Only the line's second point is checked, and only in x and y: its z is replaced by
			// the cell's, so depth does not count.
			Assert.True(Vector3.Distance(new Vector3(end.x, end.y, cell.z), cell) < 1e-4f);
		}
	}

	static void AssertPutAway(int row, int column) {
		foreach (Transform child in Block(row, column)) {
			// A block is put away when every child except the count label is hidden and the count
			// label itself is shown.
			Assert.Equal(child.name.StartsWith("CountLbl"), child.gameObject.activeSelf);
		}
	}

	/// <summary>A returning player (tutorial done) opens case `stage` of London from the menu.</summary>
	static void PlayCase(int stage, params string[] intros) {
		Harness.StartGame();
		// With the tutorial marked done, the reload of scene 0 opens the menu rather than the
		// tutorial board. The unlock makes the stage item clickable.
		SavedDataManager.instance.SaveTutorialStatus(true);
		SavedDataManager.UnlockNextStage(GameMode.QUOTES, 0, stage);
		Engine.LoadScene(0);
		Harness.Wait(7f);
		// Opens chapter 0, then item 0_<stage> on the first page of the cases.
		Harness.Run("click " + MENU + "ScrollViewPanel/ScrollView/UIGrid/0");
		Harness.Wait(2f);
		Harness.Run("click " + MENU + "QuotesView/ScrollView/QuotesGrid/StageGrid0/StageItem" + stage + "/0_" + stage);
		Harness.Wait(3f);
		// Each named new-kind intro is dismissed in the order given, before the tap that starts
		// play.
		foreach (string intro in intros) {
			Harness.Run("click GameUI/" + intro + "_INTRO(Clone)/BtnGotIt");
			Harness.Wait(2f);
		}
		Harness.Run("click " + GAME + "BottomAnchor/TapCollider");
		Harness.Wait(2f);
		board = "GameUI/Stages/QUOTES_0_" + stage + "(Clone)/Board/";
	}

	/// <summary>
	/// The puzzle preview of a made puzzle, rows of tokens between '/': "B2 . >" is a block of two
	/// dots, a plain cell and an arrow to the right.
	/// </summary>
	static void Preview(string rows) {
		Harness.StartGame();
		SavedDataManager.instance.SaveTutorialStatus(true);
		string[] lines = rows.Split('/');
		List<string> items = new List<string>();
		foreach (string line in lines) {
			foreach (string token in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
				// The first character picks the kind from Kinds, and the rest is either a
				// direction or a dot count. "B2" gives kind BLOCK, direction 0 and 2 dots; "T>"
				// gives a teleport with direction 3 and 0 dots.
				string rest = token.Substring(1);
				int direction = Math.Max(0, DIRECTIONS.IndexOf(rest));
				int dots = rest.Length > 0 && char.IsDigit(rest[0]) ? int.Parse(rest) : 0;
				// Each item is written as [kind number, direction, dots].
				items.Add("[" + (int)Kinds[token[0]] + "," + direction + "," + dots + "]");
			}
		}
		// The column count comes from the total, so every row needs the same number of tokens: "B2
		// Tv . / . . . / T> . ." gives 9 items over 3 rows, which makes 3 columns.
		int columns = items.Count / lines.Length;
		SavedDataManager.SavePuzzle("{\"row\":" + lines.Length + ",\"column\":" + columns + ",\"item_list\":[" + string.Join(",", items) + "]}", lines.Length);
		// Selects the saved puzzle as index 0 for the preview, sets game mode -1 and then pushes
		// the preview state.
		CreatePuzzleManager.instance.selectedRow = lines.Length;
		CreatePuzzleManager.instance.puzzleToPreviewIndex = 0;
		GameManager.instance.SetGameMode(-1);
		MonoSingleton<Game>.instance.PushState(GameStateType.PUZZLE_PREVIEW);
		Harness.Wait(2f);
		board = PREVIEW + "CenterAnchor/Stage/Board/";
	}
	#endregion

	#region Jobs
	[Fact]
	public void FirstStartShowsTheTutorialBoardSwipesSolveItAndTheNextStartSkipsIt() {
		Harness.StartGame();
		board = "GameUI/TutorialPanel(Clone)/Board/";
		Assert.Equal("B../B../..B", Map());
		Assert.False(Harness.Find(MENU + "BtnSettings").activeSelf);
		Swipe(0, 0, "right");
		Swipe(1, 0, "right");
		// After two of the three moves the tutorial is not yet saved as done; the third move,
		// which fills the board, saves it.
		Assert.False(SavedDataManager.instance.GetTutorialStatus());
		Swipe(2, 2, "left");
		Assert.Equal("Boo/Boo/ooB", Map());
		Assert.True(SavedDataManager.instance.GetTutorialStatus());
		Harness.Wait(2f);
		Assert.Null(GameObject.Find("TutorialPanel(Clone)"));
		Assert.True(Harness.Find(MENU + "BtnSettings").activeSelf);
		Assert.True(Harness.Find(MENU + "ImgLogo").activeSelf);

		Engine.LoadScene(0);
		Harness.Wait(7f);
		Assert.True(Harness.Find(MENU + "BtnSettings").activeSelf);
		Assert.Null(GameObject.Find("TutorialPanel(Clone)"));
		Harness.NoErrors();
	}

	[Fact]
	public void RefusedMovesChangeNothingAndTheFirstBlockGoesFirst() {
		PlayCase(2, "FIRST_BLOCK", "ARROW");
		Assert.Equal("F.../B..A/B.../B...", Map());
		Swipe(1, 0, "right");
		Assert.Equal("Yellow Dots should be moved first!", Harness.Text("GameUI/OkPopUpPanel(Clone)/LblDesc"));
		Harness.Run("click GameUI/OkPopUpPanel(Clone)/BtnOk");
		Harness.Wait(1f);
		// A down swipe of the first block, into the column of blocks below it, also leaves
		// everything as it was.
		Swipe(0, 0, "down");
		Assert.Equal("F.../B..A/B.../B...", Map());
		Assert.Equal("4", Count(1, 0));
		Assert.Equal(0, GameManager.instance.usedDotCount);
		AssertPutAway(1, 0);
		AssertPutAway(0, 0);

		// Once the first block has moved, the others may: the arrow turns this path down.
		Swipe(0, 0, "right");
		Swipe(1, 0, "right");
		Assert.Equal("Fooo/BooA/B..o/B..o", Map());
		// The path fills (1,1) and (1,2), then the arrow at (1,3) turns it down to (2,3) and
		// (3,3); the arrow cell keeps its kind.
		AssertDrawn(1, 0, 1, 1, 1, 2, 2, 3, 3, 3);
		Harness.NoErrors();
	}

	[Fact]
	public void AMoveFillsItsCellsAndClickingItUndoesIt() {
		PlayCase(1);
		Swipe(0, 0, "right");
		Assert.Equal("Boo/B../B..", Map());
		Assert.Equal("0", Count(0, 0));
		Assert.Equal(2, GameManager.instance.usedDotCount);
		AssertDrawn(0, 0, 0, 1, 0, 2);
		// One move has made exactly one clue popup.
		Assert.Single(ClueManager.instance.allpopupGO);

		Click(0, 0);
		Assert.Equal("B../B../B..", Map());
		Assert.Equal("2", Count(0, 0));
		Assert.Equal(0, GameManager.instance.usedDotCount);
		AssertPutAway(0, 0);
		Harness.NoErrors();
	}
	#endregion

	#region Rules
	[Fact]
	public void PathsHopTeleportsPassFilledCellsStopAtBlockingCellsAndKeepDesignatedCellsApart() {
		Preview("B2 Tv . / . . . / T> . .");
		Swipe(0, 0, "right");
		// The path enters the teleport at (0,1), comes out of the one at (2,0) and fills (2,1) and
		// (2,2) with the block's two dots.
		Assert.Equal("BT./.../Too", Map());
		AssertDrawn(0, 0, 2, 1, 2, 2);

		Preview("B1 . - w . / . B1 . . .");
		Swipe(1, 1, "up");
		Swipe(0, 0, "right");
		// The dot passes the cell filled by the other block, the null cell and the wormhole, and
		// lands on (0,4).
		Assert.Equal("Bo-wo/.B...", Map());
		AssertDrawn(0, 0, 0, 4);

		Preview("B3 . x . / B2 . x .");
		Swipe(0, 0, "right");
		// Three dots do not fit before the blocking cell at (0,2), so the move is refused, the map
		// is unchanged and the block is put away.
		Assert.Equal("B.x./B.x.", Map());
		AssertPutAway(0, 0);
		Swipe(1, 0, "right");
		Assert.Equal("B.x./Boo.", Map());

		Preview("D2 . d d / B1 d . . / D1 . . .");
		Swipe(1, 0, "right");
		Swipe(0, 0, "right");
		Swipe(2, 0, "right");
		// The plain block passes the designated cell (1,1) and lands on (1,2). D2 skips the plain
		// cell (0,1) and fills the designated cells (0,2) and (0,3). D1 has no designated cell in
		// its row and stays put.
		Assert.Equal("D.oo/Bdo./D...", Map());
		Harness.NoErrors();
	}

	[Fact]
	public void PartnersMoveTogetherTheSameOrTheOppositeWayEachWhereItFits() {
		Preview(". S1 . / . . . / . S1 . / . . S1");
		Swipe(0, 1, "right");
		// The partner at (2,1) moves right with the swiped one. The one at (3,2) is on the last
		// column, so it stays put.
		Assert.Equal(".So/.../.So/..S", Map());
		// Only one of the two moved partners shows Undo, and clicking it takes back both moves.
		Assert.True(Block(2, 1).Find("Undo").gameObject.activeSelf);
		Assert.False(Block(0, 1).Find("Undo").gameObject.activeSelf);
		Click(2, 1);
		Assert.Equal(".S./.../.S./..S", Map());
		AssertPutAway(0, 1);

		Preview(". O1 . / . . . / . O1 .");
		Swipe(2, 1, "right");
		// The opposite partner at (0,1) moves left to (0,0) while the swiped one moves right.
		Assert.Equal("oO./.../.Oo", Map());
		Harness.NoErrors();
	}

	[Fact]
	public void OnlyTheLastMoveUndoesAndTheLastCellWins() {
		int solved = 0;
		Action<Com.EpixCode.Util.Events.EpixEvents.EventObject> count = e => solved++;
		Preview("B1 . / B1 . / B1 .");
		EventExtension.AddGlobalEventListener(this, CreatePuzzleEvents.EVENT_PUZZLE_SOLVED, count);
		Swipe(0, 0, "right");
		Swipe(1, 0, "right");
		// Only the latest move offers Undo: (0,0)'s shows again once (1,0) has been undone, as the
		// next two clicks rely on.
		Assert.False(Block(0, 0).Find("Undo").gameObject.activeSelf);
		Assert.Equal("Bo/Bo/B.", Map());
		Click(1, 0);
		Assert.Equal("Bo/B./B.", Map());
		Click(0, 0);
		Assert.Equal("B./B./B.", Map());

		Swipe(0, 0, "right");
		Swipe(1, 0, "right");
		Assert.Equal(0, solved);
		Swipe(2, 0, "right");
		// The solved event fires once, on the move that fills the last free cell, and not before.
		Assert.Equal(1, solved);
		Harness.Wait(4f);
		Assert.True(Harness.Find(PREVIEW + "CenterAnchor/EndScreen/BtnNext").activeSelf);
		Harness.NoErrors();
	}
	#endregion
}
