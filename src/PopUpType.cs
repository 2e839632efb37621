/// <summary>
/// Which question or message PopUpPanelController shows.
/// </summary>
public enum PopUpType {
	Type_Ads,
	Type_DeletePuzzle,
	Type_Delete_Data,
	Type_Error_Null,
	Type_Error_Partner_Opp,
	Type_Error_Partner_Same,
	Type_Error_Puzzle_Exist,
	Type_Error_Teleport,
	Type_MainMenu,
	Type_Moves,
	Type_NoConnection,
	Type_Puzzle_Unsaved,
	Type_Retry,
	Type_SavePuzzle,
	Type_Trial
}
