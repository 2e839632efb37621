/// <summary>
/// Holds string constants for events; EVENT_SHOWADS has its own name as its value.
/// </summary>
public sealed class Events
{
	public const string EVENT_SHOWADS = "EVENT_SHOWADS";
}
