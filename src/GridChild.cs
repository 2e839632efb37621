/// <summary>
/// What a board cell holds. Saved puzzles store the value as a number (SavedDataManager.GridNameNumber).
/// </summary>
public enum GridChild {
	NULL,
	AVAILABLE,
	BLOCK,
	FIRST_BLOCK,
	DESIGNATED,
	PARTNER_SAME,
	PARTNER_OPP,
	OBSTACLE,
	ARROW,
	TELEPORT,
	DOT,
	BLOCKING_CELL,
	DESIGNATED_CELL,
	WORMHOLE_CELL,
	COVER_DOT,
	UNUSED
}
