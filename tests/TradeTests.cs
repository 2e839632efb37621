/*
 * End-to-end tests that drive the running game through Harness commands (click, swipe, fixed
 * waits) on UI object paths, then check the results on screen and in SavedDataManager. Each test
 * starts from the menu, opens chapter "3" and either lets the lobby time out and fall back to
 * bundled puzzles, plays the partner's side through a Peer using one-letter messages, or plays
 * puzzles saved beforehand. The Describe overloads turn saved dictionaries and bundled JSON into
 * one string form, so both can be compared directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using Services;
using UnityEngine;
using Xunit;

/// <summary>
/// Trading puzzles: the lobby of chapter "3" with its fallback to the bundled puzzles, the exchange with a
/// partner, and playing received puzzles.
/// </summary>
public class TradeTests {

	const string MENU = "GameUI/StageSelectPanel(Clone)/";
	/// <summary>
	/// Stage items in the first page of the chapter grid; item N carries a "New" marker while
	/// unplayed.
	/// </summary>
	const string LIST = MENU + "RandomView/ScrollView/RandomGrid/StageGrid0/";
	const string LOBBY = "GameUI/LobbyPanel(Clone)/";
	const string PLAY = "GameUI/MyPuzzleInGamePanel(Clone)/";
	const string BOARD = PLAY + "CenterAnchor/Stage/Board/";
	const string POPUP = PLAY + "CenterAnchor/EndScreen/Popup/";
	/// <summary>
	/// Lobby status text after a successful fallback fetch or a completed exchange.
	/// </summary>
	const string DONE = "Done!\n\n New puzzles are available.";

	#region Helpers
	static bool Active(string path) {
		// activeInHierarchy is used, so an object under an inactive parent counts as hidden.
		return Harness.Find(path).activeInHierarchy;
	}

	static bool LobbyOpen() {
		// Unity's GameObject.Find only returns active objects, so a hidden lobby also counts as
		// closed.
		return GameObject.Find("LobbyPanel(Clone)") != null;
	}

	/// <summary>A puzzle as "rows x columns: kind direction dots, ...", from its saved or its JSON form.</summary>
	static string Describe(Dictionary<string, object> puzzle) {
		// The casts throw if item_list or an item is not a List<object>; row 3, column 4 and items
		// [a,b],[c,d] give "3x4:a b,c d".
		return puzzle["row"] + "x" + puzzle["column"] + ":" + string.Join(",", ((List<object>)puzzle["item_list"])
			.Select(item => string.Join(" ", (List<object>)item)));
	}

	static string Describe(string json) {
		// JsonElement's ToString gives a number's raw text, so this matches the dictionary form
		// whenever the numbers are written the same way.
		JsonElement puzzle = JsonDocument.Parse(json).RootElement;
		return puzzle.GetProperty("row") + "x" + puzzle.GetProperty("column") + ":" + string.Join(",", puzzle
			.GetProperty("item_list").EnumerateArray().Select(item => string.Join(" ", item.EnumerateArray())));
	}

	static List<string> Received() {
		// Reads the received puzzles in save order, index 0 to count minus 1.
		return Enumerable.Range(0, SavedDataManager.ReceivedPuzzleCount())
			.Select(i => Describe((Dictionary<string, object>)SavedDataManager.ReceivedPuzzleWithIndex(i))).ToList();
	}

	static List<string> Bundled(int start, int count) {
		// Describes count bundled puzzles starting at offset start.
		return CsvManager.instance.GetMorePuzzle(start, count).Select(Describe).ToList();
	}

	static void Swipe(int row, int column, string direction) {
		// The swipe targets the cell's first child, whose name is only known at run time; the wait
		// lets the move settle before the next check.
		Harness.Run("swipe " + BOARD + "Grid(" + row + "," + column + ")/"
			+ Harness.Find(BOARD + "Grid(" + row + "," + column + ")").transform.GetChild(0).name + " " + direction);
		Harness.Wait(1f);
	}

	static GridChild Cell(int row, int column) {
		// BOARD ends with a slash that Find must not get, so it is trimmed here.
		return Harness.Find(BOARD.TrimEnd('/')).GetComponent<GridMaker>().gridArray[row, column].childName;
	}

	static void Message(Peer peer, char type, string text = "") {
		// The first byte is the type letter and the rest is the UTF-8 text; the short wait lets
		// the game handle it before the next message.
		peer.Send(new[] { (byte)type }.Concat(Encoding.UTF8.GetBytes(text)).ToArray());
		Harness.Wait(0.1f);
	}
	#endregion

	#region Jobs
	[Fact]
	public void AnEmptyChapterOpensTheLobbyAndEachFetchAddsTheNextFiveBundledPuzzles() {
		MenuTests.StartMenu();
		Harness.Run("click " + MenuTests.CHAPTER + "3");
		Harness.Wait(1f);
		Assert.Equal("Signing in...", Harness.Text(LOBBY + "LblStatus"));
		Harness.Wait(1f);
		Assert.Equal("Fetching more puzzle...", Harness.Text(LOBBY + "LblStatus"));
		Assert.True(MultiplayerController.Instance.IsAuthenticated());
		// After 42 s nothing is saved yet; by 43.5 s the fallback has saved the first five bundled
		// puzzles.
		Harness.Wait(40f);
		Assert.Empty(Received());
		Harness.Wait(1.5f);
		Assert.Equal(DONE, Harness.Text(LOBBY + "LblStatus"));
		Assert.False(Active(LOBBY + "BtnCancel"));
		Assert.Equal(Bundled(0, 5), Received());
		Assert.Equal(5, SavedDataManager.MorePuzzleSaved());
		Assert.True(Active(LIST + "StageItem5/New"));
		Harness.Run("click " + LOBBY + "BtnOk");
		Harness.Wait(1f);
		Assert.False(LobbyOpen());

		// Cancel in the last moment of the fallback still leaves the list as it was.
		Harness.Run("click " + MENU + "FindButton");
		// At 41.5 s the fallback is still fetching, so Cancel lands just before it would save.
		Harness.Wait(41.5f);
		Assert.Equal("Fetching more puzzle...", Harness.Text(LOBBY + "LblStatus"));
		Harness.Run("click " + LOBBY + "BtnCancel");
		Harness.Wait(1f);
		Assert.False(LobbyOpen());
		Assert.Equal(5, SavedDataManager.ReceivedPuzzleCount());

		Harness.Run("click " + MENU + "FindButton");
		Harness.Wait(42f);
		Assert.Equal(Bundled(0, 10), Received());
		Assert.Equal(10, SavedDataManager.MorePuzzleSaved());
		Assert.True(Active(LIST + "StageItem10/New"));
		Harness.Run("click " + LOBBY + "BtnOk");
		Harness.Wait(1f);

		// A third fetch reports a network failure and leaves the ten saved puzzles as they are.
		Harness.Run("click " + MENU + "FindButton");
		Harness.Wait(42f);
		Assert.Equal("Unable to connect to network. Please try again.", Harness.Text(LOBBY + "LblStatus"));
		Harness.Run("click " + LOBBY + "BtnOk");
		Harness.Wait(1f);
		Assert.False(LobbyOpen());
		Assert.Equal(10, SavedDataManager.ReceivedPuzzleCount());
		Harness.NoErrors();
	}

	[Fact]
	public void WithAPartnerEachSideSendsItsPuzzlesAndSavesWhatItGotOnD() {
		MenuTests.StartMenu();
		// Gives the local side one saved puzzle to send, so GetRandomPuzzle(1) below has an entry.
		SavedDataManager.SavePuzzle(CsvManager.instance.GetMorePuzzle(9, 1)[0], 5);
		List<string> theirs = CsvManager.instance.GetMorePuzzle(2, 2);
		Harness.Run("click " + MenuTests.CHAPTER + "3");
		Harness.Wait(2f);
		Peer peer = Multiplayer.ConnectOpponent();
		Harness.Wait(0.1f);
		// On connect the game sends "A", one "B" followed by its puzzle, then "C".
		Assert.Equal(new[] { "A", "B" + SavedDataManager.GetRandomPuzzle(1)[0], "C" },
			peer.Received.Select(message => Encoding.UTF8.GetString(message)));

		Message(peer, 'A');
		Message(peer, 'B', theirs[0]);
		Message(peer, 'B', theirs[1]);
		Message(peer, 'C');
		// The partner's "C" makes the game answer "D", but nothing is saved until the partner's
		// own "D" arrives.
		Assert.Equal("D", Encoding.UTF8.GetString(peer.Received.Last()));
		Assert.Empty(Received());
		Message(peer, 'D');
		Assert.Equal(theirs.Select(Describe), Received());
		Assert.Equal(DONE, Harness.Text(LOBBY + "LblStatus"));
		Assert.True(Active(LIST + "StageItem2/New"));

		// The room is connected: the 40 s fallback adds nothing more.
		Harness.Wait(45f);
		Assert.Equal(2, SavedDataManager.ReceivedPuzzleCount());
		Harness.Run("click " + LOBBY + "BtnOk");
		Harness.Wait(1f);
		Assert.False(LobbyOpen());
		Harness.NoErrors();
	}

	[Fact]
	public void AReceivedPuzzlePlaysUndoesShowsTheEndScreenAndNextPlaysTheFollowingOne() {
		Harness.StartGame();
		SavedDataManager.instance.SaveTutorialStatus(true);
		foreach (string json in CsvManager.instance.GetMorePuzzle(0, 2)) {
			SavedDataManager.SaveReceivedPuzzleData(json);
		}
		// Reloading the scene makes the menu pick up the puzzles saved above.
		Engine.LoadScene(0);
		Harness.Wait(7f);
		Harness.Run("click " + MenuTests.CHAPTER + "3");
		Harness.Wait(2f);
		Assert.False(LobbyOpen());
		Assert.True(Active(LIST + "StageItem1/New"));
		Harness.Run("click " + LIST + "StageItem1/0_1");
		Harness.Wait(2f);
		Assert.False(SavedDataManager.instance.CheckNewReceivedPuzzle(0));
		Assert.Equal("Puzzle 1", Harness.Text(PLAY + "TopAnchor/LblLevelNumber"));

		Swipe(0, 0, "down");
		Assert.Equal(GridChild.DOT, Cell(2, 0));
		Harness.Run("click " + PLAY + "TopAnchor/BtnUndo");
		Harness.Wait(1f);
		Assert.Equal(GridChild.AVAILABLE, Cell(2, 0));
		Swipe(0, 0, "down");
		Swipe(0, 2, "down");
		Assert.False(Active(POPUP.TrimEnd('/')));
		// Four swipes were made in total, and the undone one still counts, so the result reads 4
		// moves.
		Swipe(2, 1, "up");
		Harness.Wait(2f);
		Assert.True(Active(POPUP + "Stars/Star6"));
		Assert.True(Active(POPUP + "BtnFBShare"));
		Assert.Equal("You finished this stage in 4 moves!", Harness.Text(PLAY + "CenterAnchor/EndScreen/LblResult"));
		Assert.False(Active(PLAY + "TopAnchor/BtnUndo"));

		Harness.Run("click " + POPUP + "BtnNext");
		Harness.Wait(1f);
		Assert.Equal("Puzzle 2", Harness.Text(PLAY + "TopAnchor/LblLevelNumber"));
		Assert.False(Active(POPUP.TrimEnd('/')));
		// The following puzzle is loaded: its block sits at cell (1,1).
		Assert.Equal(GridChild.BLOCK, Cell(1, 1));
		Assert.False(SavedDataManager.instance.CheckNewReceivedPuzzle(1));

		Harness.Run("click " + PLAY + "TopAnchor/BtnBack");
		Harness.Wait(2f);
		Assert.Null(GameObject.Find("MyPuzzleInGamePanel(Clone)"));
		Assert.True(Active(LIST + "StageItem2"));
		Assert.False(Active(LIST + "StageItem1/New"));
		Harness.NoErrors();
	}
	#endregion

	#region Rules
	[Fact]
	public void APartnerLeavingClosesTheLobbyOnceWithNothingSaved() {
		MenuTests.StartMenu();
		Harness.Run("click " + MenuTests.CHAPTER + "3");
		Harness.Wait(2f);
		Peer peer = Multiplayer.ConnectOpponent();
		Message(peer, 'B', CsvManager.instance.GetMorePuzzle(0, 1)[0]);
		Message(peer, 'C');
		peer.Leave();
		Harness.Wait(1f);
		Assert.False(LobbyOpen());
		Assert.Empty(Received());

		// Find and back came back once: one click opens one lobby.
		Harness.Run("click " + MENU + "FindButton");
		Harness.Wait(1f);
		// Exactly one lobby must exist under GameUI after one click.
		Assert.Single(Harness.Find("GameUI").transform.Cast<Transform>(), child => child.name == "LobbyPanel(Clone)");
		Harness.NoErrors();
	}
	#endregion
}
