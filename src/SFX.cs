/// <summary>
/// The sound effects static_audiomanager.play_sfx plays.
/// </summary>
public enum SFX {
	BUTTONS,
	BUSTED,
	CAPTURED,
	COMPLETE,
	GAME_START,
	HAMMER,
	JUDGEMENT,
	PRISON,
	STAGES_BACK,
	STAGES_SHOW,
	STAGE_PLAY,
	STAMP,
	STARS,
	SUSPECT_RIGHT
}
