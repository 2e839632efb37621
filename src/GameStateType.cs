/// <summary>
/// The states Game can push or change to; Game maps each to its state class.
/// </summary>
public enum GameStateType {
	MAIN_MENU,
	STAGES,
	IN_GAME,
	RIDDLE,
	YOUR_PUZZLE,
	CREATE_PUZZLE_TABLE,
	CREATE_PUZZLE,
	PUZZLE_PREVIEW,
	MY_PUZZLE_INGAME,
	GAME_OVER
}
