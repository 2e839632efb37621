using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// SavedDataManager's rules: stage flags under the callers' keys, settings, made and received puzzles.
/// </summary>
public class SavedDataTests {

	static SavedDataManager Fresh() {
		Engine.Reset();
		return new GameObject("SavedDataManager").AddComponent<SavedDataManager>();
	}

	/// <summary>A size x size puzzle as the editor's CreateData builds it: a block of dots, an arrow, the rest empty.</summary>
	static string Puzzle(int size, int dots) {
		List<object> items = new List<object>();
		for (int i = 0; i < size * size; i++) {
			GridChild kind = i == 0 ? GridChild.BLOCK : i == 1 ? GridChild.ARROW : GridChild.NULL;
			Swipe direction = i == 1 ? Swipe.LEFT : Swipe.UP;
			items.Add(new List<object> { SavedDataManager.GridNameNumber(kind), SavedDataManager.DirectionNumber(direction), i == 0 ? dots : 0 });
		}
		return JsonSerializer.Serialize(new Dictionary<string, object> { { "item_list", items }, { "row", size }, { "column", size } });
	}

	static int Dots(object puzzle) {
		List<object> first = (List<object>)((List<object>)((Dictionary<string, object>)puzzle)["item_list"])[0];
		return int.Parse(first[2].ToString());
	}

	[Fact]
	public void ClearFlagsUnderStageGridKeyAndLocks() {
		SavedDataManager sdm = Fresh();

		// StageGridController registers the clear flag false, then the win sets it.
		SaveData.getInstance.addBoolData("QUOTES_0_3", false);
		Assert.False(sdm.GetClearStages(GameMode.QUOTES, 0, 3));
		sdm.SavedClearStages(GameMode.QUOTES, 0, 3);
		Assert.True(SaveData.getInstance.getBoolData("QUOTES_0_3"));
		Assert.True(sdm.GetClearStages(GameMode.QUOTES, 0, 3));
		Assert.False(sdm.GetClearStages(GameMode.QUOTES, 0, 2));
		Assert.False(sdm.GetClearStages(GameMode.RIDDLE, 0, 3));
		sdm.SavedClearStages(GameMode.RIDDLE, 1, 2);
		Assert.True(SaveData.getInstance.getBoolData("RIDDLE_1_2"));

		for (int stage = 1; stage <= 4; stage++) {
			SaveData.getInstance.addBoolData(SavedDataManager.StageLockKey(GameMode.QUOTES, 0, stage), true);
			SaveData.getInstance.addBoolData(SavedDataManager.StageLockKey(GameMode.QUOTES, 1, stage), true);
		}
		Assert.NotEqual("QUOTES_0_3", SavedDataManager.StageLockKey(GameMode.QUOTES, 0, 3));
		Assert.False(SavedDataManager.StageIsLocked(GameMode.QUOTES, 0, 1));
		Assert.True(SavedDataManager.StageIsLocked(GameMode.QUOTES, 0, 2));

		SavedDataManager.UnlockNextStage(GameMode.QUOTES, 0, 3);
		Assert.False(SavedDataManager.StageIsLocked(GameMode.QUOTES, 0, 3));
		Assert.True(SavedDataManager.StageIsLocked(GameMode.QUOTES, 0, 2));
		Assert.True(SavedDataManager.StageIsLocked(GameMode.QUOTES, 0, 4));
		Assert.True(SavedDataManager.StageIsLocked(GameMode.QUOTES, 1, 3));
		// Unlocked before StageGridController registers it: the later registration keeps it open.
		SavedDataManager.UnlockNextStage(GameMode.RIDDLE, 0, 2);
		SaveData.getInstance.addBoolData(SavedDataManager.StageLockKey(GameMode.RIDDLE, 0, 2), true);
		Assert.False(SavedDataManager.StageIsLocked(GameMode.RIDDLE, 0, 2));
		Harness.NoErrors();
	}

	[Fact]
	public void SettingsAndDeleteAllDataBringDefaultsBack() {
		SavedDataManager sdm = Fresh();
		Assert.True(sdm.GetSFXStatus());
		Assert.True(sdm.GetBGMStatus());
		Assert.False(sdm.GetTutorialStatus());
		Assert.False(sdm.GetNewObject("ARROW"));

		sdm.SaveSFXStatus(false);
		sdm.SaveBGMStatus(false);
		sdm.SaveNewObject("ARROW", true);
		sdm.SavedClearStages(GameMode.QUOTES, 0, 1);
		SavedDataManager.UnlockNextStage(GameMode.QUOTES, 0, 2);
		SavedDataManager.SavePuzzle(Puzzle(3, 1), 3);
		SavedDataManager.SaveReceivedPuzzleData(Puzzle(3, 1));
		SavedDataManager.UpdateMorePuzzleSaved(1);
		Assert.False(sdm.GetSFXStatus());
		Assert.False(sdm.GetBGMStatus());
		Assert.True(sdm.GetNewObject("ARROW"));
		Assert.False(sdm.GetNewObject("TELEPORT"));
		sdm.SaveSFXStatus(true);
		Assert.True(sdm.GetSFXStatus());
		sdm.SaveSFXStatus(false);

		sdm.DeleteAllData();
		Assert.True(sdm.GetSFXStatus());
		Assert.True(sdm.GetBGMStatus());
		Assert.False(sdm.GetNewObject("ARROW"));
		Assert.False(sdm.GetClearStages(GameMode.QUOTES, 0, 1));
		Assert.False(SaveData.getInstance.HasKey(SavedDataManager.StageLockKey(GameMode.QUOTES, 0, 2)));
		Assert.Equal(0, SavedDataManager.TotalSavedPuzzleCount());
		Assert.Equal(0, SavedDataManager.ReceivedPuzzleCount());
		Assert.False(sdm.CheckNewReceivedPuzzle(0));
		Assert.Equal(0, SavedDataManager.MorePuzzleSaved());
		Harness.NoErrors();
	}

	[Fact]
	public void SavedPuzzleReadsBackEqual() {
		Fresh();
		string json = Puzzle(4, 3);
		SavedDataManager.SavePuzzle(json, 4);

		Dictionary<string, object> saved = (Dictionary<string, object>)SavedDataManager.SavedPuzzleWithIndex(0, 4);
		Assert.Equal(4, int.Parse(saved["row"].ToString()));
		Assert.Equal(4, int.Parse(saved["column"].ToString()));
		List<object> items = (List<object>)saved["item_list"];
		Assert.Equal(16, items.Count);
		for (int i = 0; i < items.Count; i++) {
			List<object> item = (List<object>)items[i];
			Assert.Equal(i == 0 ? GridChild.BLOCK : i == 1 ? GridChild.ARROW : GridChild.NULL, SavedDataManager.GridName(int.Parse(item[0].ToString())));
			Assert.Equal(i == 1 ? Swipe.LEFT : Swipe.UP, SavedDataManager.Direction(int.Parse(item[1].ToString())));
			Assert.Equal(i == 0 ? 3 : 0, int.Parse(item[2].ToString()));
		}
		foreach (GridChild kind in System.Enum.GetValues(typeof(GridChild))) {
			Assert.Equal(kind, SavedDataManager.GridName(SavedDataManager.GridNameNumber(kind)));
		}
		foreach (Swipe direction in System.Enum.GetValues(typeof(Swipe))) {
			Assert.Equal(direction, SavedDataManager.Direction(SavedDataManager.DirectionNumber(direction)));
		}
		Harness.NoErrors();
	}

	[Fact]
	public void MadePuzzlesIndexOverSizesDeleteReplaceAndExist() {
		Fresh();
		SavedDataManager.SavePuzzle(Puzzle(4, 1), 4);
		SavedDataManager.SavePuzzle(Puzzle(3, 2), 3);
		SavedDataManager.SavePuzzle(Puzzle(3, 3), 3);
		SavedDataManager.SavePuzzle(Puzzle(5, 4), 5);
		Assert.Equal(2, SavedDataManager.SavedPuzzleCount(3));
		Assert.Equal(4, SavedDataManager.TotalSavedPuzzleCount());
		Assert.Equal(new[] { 2, 3, 1, 4 }, Enumerable.Range(0, 4).Select(i => Dots(SavedDataManager.SavedPuzzleWithIndex(i, 0))));
		Assert.Equal(3, Dots(SavedDataManager.SavedPuzzleWithIndex(1, 3)));

		Assert.True(SavedDataManager.PuzzleExists(Puzzle(4, 1), 4));
		Assert.False(SavedDataManager.PuzzleExists(Puzzle(4, 2), 4));
		Assert.False(SavedDataManager.PuzzleExists(Puzzle(3, 1), 3));

		SavedDataManager.DeleteSavedPuzzle(3, 0);
		Assert.Equal(1, SavedDataManager.SavedPuzzleCount(3));
		Assert.Equal(new[] { 3, 1, 4 }, Enumerable.Range(0, 3).Select(i => Dots(SavedDataManager.SavedPuzzleWithIndex(i, 0))));
		SavedDataManager.DeleteSavedPuzzle(0, 1);
		Assert.Equal(0, SavedDataManager.SavedPuzzleCount(4));
		Assert.Equal(new[] { 3, 4 }, Enumerable.Range(0, 2).Select(i => Dots(SavedDataManager.SavedPuzzleWithIndex(i, 0))));

		SavedDataManager.ReplacePuzzle(5, 0, Puzzle(5, 7));
		Assert.Equal(7, Dots(SavedDataManager.SavedPuzzleWithIndex(1, 0)));
		Assert.True(SavedDataManager.PuzzleExists(Puzzle(5, 7), 5));
		Assert.False(SavedDataManager.PuzzleExists(Puzzle(5, 4), 5));

		List<string> sent = SavedDataManager.GetRandomPuzzle(10);
		Assert.Equal(new[] { 3, 7 }, sent.Select(p => JsonDocument.Parse(p).RootElement.GetProperty("item_list")[0][2].GetInt32()).OrderBy(d => d));
		Assert.Single(SavedDataManager.GetRandomPuzzle(1));
		Harness.NoErrors();
	}

	[Fact]
	public void ReceivedPuzzlesCountAndNewMarks() {
		SavedDataManager sdm = Fresh();
		SavedDataManager.SaveReceivedPuzzleData(Puzzle(3, 5));
		SavedDataManager.SaveReceivedPuzzleData(Puzzle(4, 6));
		Assert.Equal(2, SavedDataManager.ReceivedPuzzleCount());
		Assert.Equal(6, Dots(SavedDataManager.ReceivedPuzzleWithIndex(1)));
		Assert.True(sdm.CheckNewReceivedPuzzle(0));
		Assert.True(sdm.CheckNewReceivedPuzzle(1));
		Assert.False(sdm.CheckNewReceivedPuzzle(2));

		SavedDataManager.SetNewReceived(0);
		Assert.False(sdm.CheckNewReceivedPuzzle(0));
		Assert.True(sdm.CheckNewReceivedPuzzle(1));

		SavedDataManager.UpdateMorePuzzleSaved(1);
		SavedDataManager.UpdateMorePuzzleSaved(1);
		Assert.Equal(2, SavedDataManager.MorePuzzleSaved());
		Harness.NoErrors();
	}
}
