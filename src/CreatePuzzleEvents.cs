/*
 * Names the global events as string constants. Each value equals its name, except that the two
 * reset constants end in _SCREEN. CreateGridController passes its item scroll-count and
 * item-placed event names as literal strings, so those strings must keep matching these values.
 */
using UnityEngine;

public sealed class CreatePuzzleEvents
{
	public const string EVENT_PUZZLE_SOLVED = "EVENT_PUZZLE_SOLVED";
	public const string DRAGGING_HORIZONTAL = "DRAGGING_HORIZONTAL";
	public const string DRAG_HORIZONTAL_FINISHED = "DRAG_HORIZONTAL_FINISHED";
	public const string PUZZLE_SELECTED = "PUZZLE_SELECTED";
	public const string YOUR_PUZZLE_RESET = "YOUR_PUZZLE_RESET_SCREEN";
	public const string PUZZLE_DELETED = "PUZZLE_DELETED";
	public const string PUZZLE_PREVIEW_RESET = "PUZZLE_PREVIEW_RESET_SCREEN";
	public const string PUZZLE_PREVIEW_SOLVED = "PUZZLE_PREVIEW_SOLVED";
	public const string EVENT_PUZZLE_UPDATE = "EVENT_PUZZLE_UPDATE";
	public const string EVENT_RANDOM_UPDATE = "EVENT_RANDOM_UPDATE";
	public const string EVENT_ITEM_SCROLL_COUNT = "EVENT_ITEM_SCROLL_COUNT";
	public const string EVENT_ITEM_PLACED = "EVENT_ITEM_PLACED";
}
