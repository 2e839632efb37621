/*
 * Exercises SavedDataManager's static and instance save calls on a fresh engine. One test writes
 * settings, progress, made and received puzzles, and checks that DeleteAllData brings every
 * default back. The other saves made puzzles of several sizes and checks how they are indexed,
 * deleted and sampled. The puzzles are built here as JSON, and the dot count in the first cell
 * tells which one comes back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// SavedDataManager's rules that no screen's test reaches: erasing everything, made puzzles over all sizes.
/// </summary>
public class SavedDataTests {

	static SavedDataManager Fresh() {
		// Every test starts from a reset engine with a new manager, so no saved key carries over.
		Engine.Reset();
		return new GameObject("SavedDataManager").AddComponent<SavedDataManager>();
	}

	/// <summary>A size x size puzzle as the editor's CreateData builds it: a block of dots, an arrow, the rest empty.</summary>
	static string Puzzle(int size, int dots) {
		List<object> items = new List<object>();
		for (int i = 0; i < size * size; i++) {
			GridChild kind = i == 0 ? GridChild.BLOCK : i == 1 ? GridChild.ARROW : GridChild.NULL;
			Swipe direction = i == 1 ? Swipe.LEFT : Swipe.UP;
			// Each item is [kind number, direction number, dots], and only the first cell carries
			// dots.
			items.Add(new List<object> { SavedDataManager.GridNameNumber(kind), SavedDataManager.DirectionNumber(direction), i == 0 ? dots : 0 });
		}
		return JsonSerializer.Serialize(new Dictionary<string, object> { { "item_list", items }, { "row", size }, { "column", size } });
	}

	static int Dots(object puzzle) {
		List<object> first = (List<object>)((List<object>)((Dictionary<string, object>)puzzle)["item_list"])[0];
		// The value is parsed from its text, so the read works whatever numeric type the loaded
		// JSON gives it.
		return int.Parse(first[2].ToString());
	}

	[Fact]
	public void DeleteAllDataBringsDefaultsBack() {
		SavedDataManager sdm = Fresh();
		sdm.SaveSFXStatus(false);
		sdm.SaveBGMStatus(false);
		sdm.SaveNewObject("ARROW", true);
		sdm.SaveClearStages(GameMode.QUOTES, 0, 1);
		SavedDataManager.UnlockNextStage(GameMode.QUOTES, 0, 2);
		SavedDataManager.SavePuzzle(Puzzle(3, 1), 3);
		SavedDataManager.SaveReceivedPuzzleData(Puzzle(3, 1));
		SavedDataManager.UpdateMorePuzzleSaved(1);

		// DeleteAllData has to undo every kind of key written above: sound back on, the new-object
		// and clear flags off, the stage lock key gone, and no made, received or counted puzzles.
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
	public void MadePuzzlesIndexOverSizesSmallestFirst() {
		Fresh();
		SavedDataManager.SavePuzzle(Puzzle(4, 1), 4);
		// Sizes are saved out of order: a 4x4 with 1 dot, two 3x3 with 2 and 3 dots, then a 5x5
		// with 4 dots.
		SavedDataManager.SavePuzzle(Puzzle(3, 2), 3);
		SavedDataManager.SavePuzzle(Puzzle(3, 3), 3);
		SavedDataManager.SavePuzzle(Puzzle(5, 4), 5);
		Assert.Equal(2, SavedDataManager.SavedPuzzleCount(3));
		Assert.Equal(4, SavedDataManager.TotalSavedPuzzleCount());
		// Size 0 indexes across all sizes, smallest first and in saving order within a size,
		// giving dots 2, 3, 1, 4; size 3 indexes only the 3x3 puzzles, where index 1 has 3 dots.
		Assert.Equal(new[] { 2, 3, 1, 4 }, Enumerable.Range(0, 4).Select(i => Dots(SavedDataManager.SavedPuzzleWithIndex(i, 0))));
		Assert.Equal(3, Dots(SavedDataManager.SavedPuzzleWithIndex(1, 3)));

		// Row 0 deletes by the index over all sizes.
		SavedDataManager.DeleteSavedPuzzle(0, 2);
		// Index 2 overall was the only 4x4 puzzle, so that size's count drops to 0 and the rest
		// keep their order.
		Assert.Equal(0, SavedDataManager.SavedPuzzleCount(4));
		Assert.Equal(new[] { 2, 3, 4 }, Enumerable.Range(0, 3).Select(i => Dots(SavedDataManager.SavedPuzzleWithIndex(i, 0))));

		List<string> sent = SavedDataManager.GetRandomPuzzle(10);
		// Asking for more puzzles than exist returns all three; their dots are sorted before
		// comparing, so the order they come in does not matter.
		Assert.Equal(new[] { 2, 3, 4 }, sent.Select(p => JsonDocument.Parse(p).RootElement.GetProperty("item_list")[0][2].GetInt32()).OrderBy(d => d));
		// Asking for one returns exactly one.
		Assert.Single(SavedDataManager.GetRandomPuzzle(1));
		Harness.NoErrors();
	}
}
