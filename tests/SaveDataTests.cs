/*
 * Checks SaveData's add, set, get and delete rules on a reset engine, then GameManager's mode
 * numbers and its two clamped counts. Each rule is traced from tables of inputs and expected
 * results.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The first commit's rules of SaveData and GameManager, through the stand-ins.
/// </summary>
public class SaveDataTests {

	[Fact]
	public void AddWritesOnlyNewKeysSetOnlyExistingOnesMissingReadAsDefaults() {
		Engine.Reset();
		SaveData data = SaveData.getInstance;

		// Keys never written read as an empty string, 0, 0 and false.
		Assert.Equal(string.Empty, data.getStringData("s"));
		Assert.Equal(0, data.getIntData("i"));
		Assert.Equal(0f, data.getFloatData("f"));
		Assert.False(data.getBoolData("b"));

		// set overwrites only keys that exist, so on missing keys it writes nothing.
		data.setStringData("s", "set");
		data.setIntData("i", 4);
		data.setFloatData("f", 1.5f);
		data.setBoolData("b", true);
		Assert.False(data.HasKey("s") || data.HasKey("i") || data.HasKey("f") || data.HasKey("b"));

		// add writes only missing keys, so the second call of each pair is ignored.
		data.addStringData("s", "first");
		data.addStringData("s", "second");
		data.addIntData("i", 1);
		data.addIntData("i", 2);
		data.addFloatData("f", 0.5f);
		data.addFloatData("f", 2f);
		data.addBoolData("b", true);
		data.addBoolData("b", false);
		Assert.Equal("first", data.getStringData("s"));
		Assert.Equal(1, data.getIntData("i"));
		Assert.Equal(0.5f, data.getFloatData("f"));
		Assert.True(data.getBoolData("b"));

		data.setStringData("s", "set");
		data.setIntData("i", 4);
		data.setFloatData("f", 1.5f);
		data.setBoolData("b", false);
		Assert.Equal("set", data.getStringData("s"));
		Assert.Equal(4, data.getIntData("i"));
		Assert.Equal(1.5f, data.getFloatData("f"));
		Assert.False(data.getBoolData("b"));
		// false is stored as the int 0, so reading b as an int gives 0.
		Assert.Equal(0, data.getIntData("b"));
		// Any nonzero int reads as true.
		Assert.True(data.getBoolData("i"));

		data.deleteData("s");
		Assert.Equal(string.Empty, data.getStringData("s"));
		data.deleteAllData();
		Assert.Equal(0, data.getIntData("i"));
		Harness.NoErrors();
	}

	[Fact]
	public void GameModeNumbersAgreeAndCountsClamp() {
		Engine.Reset();
		GameManager gm = new GameObject().AddComponent<GameManager>();

		// Index n + 2 holds the mode for n: -2 and 0 give QUOTES, 1 gives RIDDLE, and 4 and 5 fall
		// back to QUOTES.
		GameMode[] expected = { GameMode.QUOTES, GameMode.MULTIPLAYER, GameMode.QUOTES, GameMode.RIDDLE,
			GameMode.MY_PUZZLE, GameMode.RANDOM, GameMode.QUOTES, GameMode.QUOTES };
		for (int n = -2; n <= 5; n++) {
			gm.SetGameMode(n);
			Assert.Equal(expected[n + 2], gm.gameMode);
			Assert.Equal(gm.gameMode, gm.GetGameMode(n));
		}

		// Loops spread over the dots, halves to even, kept between 1 and the dot count.
		int[,] sfx = { { 20, 8, 2 }, { 28, 8, 4 }, { 20, 3, 3 }, { 20, 50, 1 }, { 21, 7, 3 } };
		for (int i = 0; i < sfx.GetLength(0); i++) {
			gm.dotCount = sfx[i, 1];
			gm.SetSFXCount(sfx[i, 0]);
			Assert.Equal(sfx[i, 2], gm.SFXplayCount);
		}

		// A third of the dots, kept between 3 and 4.
		int[,] suspects = { { 6, 3 }, { 15, 4 }, { 11, 3 }, { 12, 4 }, { 0, 3 } };
		for (int i = 0; i < suspects.GetLength(0); i++) {
			gm.dotCount = suspects[i, 0];
			Assert.Equal(suspects[i, 1], gm.GetSuspectCount());
		}
		Harness.NoErrors();
	}
}
