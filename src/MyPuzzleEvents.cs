/// <summary>
/// Holds two event-name strings, each value matching its own field name.
/// </summary>
public sealed class MyPuzzleEvents 
{
	public static string EVENT_UPDATE_COUNT = "EVENT_UPDATE_COUNT";
	public static string EVENT_SHOW_WIN = "EVENT_SHOW_WIN";
}
