/// <summary>
/// The mode a board is played in; its name builds stage paths and save keys.
/// </summary>
public enum GameMode {
	QUOTES,
	RIDDLE,
	MY_PUZZLE,
	RANDOM,
	MULTIPLAYER,
	STORY,
	TUTORIAL,
	NONE
}
