/*
 * Turns press, drag and click messages on one board block into a swipe or an undo; Start must have
 * cached the grid parts before any input arrives. A swipe walks the grid from the block's cell in
 * FindCells, and Move places one dot and one line per found cell only if every dot found one.
 * Partner blocks move on the same swipe and share one move group, so undoing any of them undoes
 * all. GameManager, GridMaker and Dot hold the shared tallies (used dots, used blocks, moves,
 * placed dots) that Move and UndoMove keep in step. isMoving stays set while AnimateLines waits on
 * the lines, and blocks swipes and undo clicks meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays a block: a swipe sends its dots over the board; a click on the last moved block undoes it.
/// </summary>
public class DotController : MonoBehaviour {

	/// <summary>
	/// Filled from Block.dotList in Start. Dot i always goes with _content.LineList[i], so LineList
	/// needs at least as many entries as this list.
	/// </summary>
	public List<GameObject> DotList = new List<GameObject>();
	public List<GameObject> _usedDotList = new List<GameObject>();
	/// <summary>
	/// Cells the dots landed on in the current move, in dot order; emptied by PutBack.
	/// </summary>
	public List<Grid> targetGrid = new List<Grid>();
	public GameObject dotCountLabel;
	public bool hasMoved;
	public bool isMoving;
	public bool stageLoaded;

	GridContent _content;
	Grid _grid;
	GridMaker _gridMaker;
	GameObject _undo;
	Vector2 _drag;
	/// <summary>
	/// Label text saved by Move before it shows 0, restored by PutBack.
	/// </summary>
	string _countText;
	// The blocks the same swipe moved (partners), undone together.
	List<DotController> _moveGroup = new List<DotController>();

	void Start()
	{
		// Assumes the block sits under a Grid cell whose parent holds the GridMaker, and that it
		// has a child named Undo.
		_content = GetComponent<GridContent>();
		_grid = transform.parent.GetComponent<Grid>();
		_gridMaker = transform.parent.parent.GetComponent<GridMaker>();
		_undo = transform.Find("Undo").gameObject;
		DotList.AddRange(GetComponent<Block>().dotList);
		stageLoaded = true;
	}

	#region INPUT
	void OnPress(bool pressed)
	{
		if(pressed)
		{
			_drag = Vector2.zero;
			return;
		}
		// A release with no drag makes no swipe. Otherwise a tie between the axes goes vertical: a
		// drag of (40, -40) gives DOWN. Positive y means UP, which FindCells walks toward smaller
		// rows.
		if(_drag == Vector2.zero)
			return;

		// The larger axis of the drag gives the swipe.
		if(Mathf.Abs(_drag.x) > Mathf.Abs(_drag.y))
			OnSwipe(_drag.x > 0 ? Swipe.RIGHT : Swipe.LEFT);
		else
			OnSwipe(_drag.y > 0 ? Swipe.UP : Swipe.DOWN);
		_drag = Vector2.zero;
	}

	void OnDrag(Vector2 delta)
	{
		_drag += delta;
	}

	void OnClick()
	{
		// Ignored while the lines are still animating or when the undo marker is hidden.
		if(hasMoved && !isMoving && _undo.activeSelf)
			UndoMove();
	}
	#endregion

	#region MOVE
	void OnSwipe(Swipe direction)
	{
		// A block moves once until it is undone, and ignores swipes while its lines animate.
		if(hasMoved || isMoving)
			return;

		// While any first-move block is still unmoved, every other block is refused and the prompt
		// is shown; first blocks themselves may go.
		if(_content.gridContent != GridChild.FIRST_BLOCK && FirstBlockWaiting())
		{
			ShowPopFirstBlock();
			return;
		}

		// Partners move with one swipe, the same way or the opposite way; each only if its own dots fit.
		List<DotController> blocks = new List<DotController>();
		blocks.Add(this);
		if(_content.gridContent == GridChild.PARTNER_SAME || _content.gridContent == GridChild.PARTNER_OPP)
		{
			List<DotController> partners = _content.gridContent == GridChild.PARTNER_SAME ? _gridMaker.partnerSameController : _gridMaker.partnerOppController;
			// Partners that already moved are left out, so a later swipe on the group moves only
			// the rest.
			for (int i = 0; i < partners.Count; i++)
			{
				if(partners[i] != this && !partners[i].hasMoved)
					blocks.Add(partners[i]);
			}
		}

		List<DotController> moved = new List<DotController>();
		for (int i = 0; i < blocks.Count; i++)
		{
			// Only blocks after the swiped one are reversed for PARTNER_OPP: swiping one RIGHT
			// sends its partners LEFT.
			Swipe blockDirection = (i > 0 && _content.gridContent == GridChild.PARTNER_OPP) ? Opposite(direction) : direction;
			if(blocks[i].Move(blockDirection))
				moved.Add(blocks[i]);
		}
		// If no block could move, nothing is counted and no undo is offered.
		if(moved.Count == 0)
			return;

		GameManager gm = GameManager.instance;
		for (int i = 0; i < moved.Count; i++)
		{
			// Every moved block shares this one list, so a click on any of them undoes the whole
			// group.
			moved[i]._moveGroup = moved;
			moved[i].SetActiveUndo(true);
			gm.AddUsedBlock(moved[i].gameObject);
		}
		// Counts one move per swipe, however many partners went.
		gm.movesUsed++;

		if(gm.gameMode == GameMode.QUOTES)
		{
			string[] clue = ClueManager.instance.NextClue();
			InGameState.instance.DisplayClue(clue[0], clue[1], ColorManager.instance.GetClueColor(_content.gridContent, DotList.Count), transform.position);
		}

		// usedDotCount sums cells.Count over every successful Move and drops again on undo, so
		// this checks the dots placed so far.
		if(gm.usedDotCount == _gridMaker.totalBlockCount)
			Win();
	}

	/// <summary>
	/// Sends the dots out along the swipe; moves only when every dot finds a cell.
	/// </summary>
	bool Move(Swipe direction)
	{
		// FindCells stops at DotList.Count cells, so on success the counts are equal and dot i
		// lands on cell i.
		List<Grid> cells = FindCells(direction);
		if(cells.Count < DotList.Count)
			return false;

		for (int i = 0; i < cells.Count; i++)
		{
			// Marking the cell DOT makes later walks by other blocks pass over it.
			cells[i].childName = GridChild.DOT;
			GameObject dot = DotList[i];
			// The dot is placed at the cell's offset from the block's own cell. A block cell at
			// local (100, 0) and a target at (300, 0) put the dot at local (200, 0).
			dot.transform.localPosition = cells[i].transform.localPosition - _grid.transform.localPosition;
			dot.SetActive(true);
			Line line = _content.LineList[i];
			line.targetDotTransform = dot.transform;
			line.gameObject.SetActive(true);
			Dot.instance.dotList.Add(dot);
		}
		targetGrid.AddRange(cells);
		_usedDotList.AddRange(DotList);
		hasMoved = true;

		UILabel countLabel = dotCountLabel.GetComponent<UILabel>();
		// Saved before the label is set to 0, so PutBack can restore it.
		_countText = countLabel.text;
		countLabel.text = "0";

		GameManager.instance.usedDotCount += cells.Count;
		_gridMaker.playerBlocks.Add(this);
		// The coroutine runs to its first yield at once, so isMoving is already true when Move
		// returns.
		StartCoroutine(AnimateLines());
		return true;
	}

	/// <summary>
	/// The cells the dots reach, one a dot, walking from the block's cell: arrows turn the path,
	/// a teleport sends it on from the other one, filled cells are passed over.
	/// </summary>
	List<Grid> FindCells(Swipe direction)
	{
		// Walk example for a 2-dot block at (2,2) swiped RIGHT: (2,3) holding a dot is passed,
		// (2,4) and (2,5), both AVAILABLE, are taken, and the walk ends with two cells.
		List<Grid> cells = new List<Grid>();
		bool designated = _content.gridContent == GridChild.DESIGNATED;
		// Each cell and direction passed since the last dot landed; meeting one again is a loop.
		HashSet<int> passed = new HashSet<int>();
		int row = _grid.rowIndex;
		int column = _grid.columnIndex;

		while(cells.Count < DotList.Count)
		{
			// Rows grow downward: DOWN adds 1 to row and RIGHT adds 1 to column.
			row += direction == Swipe.DOWN ? 1 : direction == Swipe.UP ? -1 : 0;
			column += direction == Swipe.RIGHT ? 1 : direction == Swipe.LEFT ? -1 : 0;
			// Leaving the board ends the walk with fewer cells than dots, so Move refuses.
			if(row < 0 || column < 0 || row >= _gridMaker.rowCount || column >= _gridMaker.columnCount)
				break;
			// Key example with 5 columns: row 1, column 2 and a direction of value 3 give
			// (1*5+2)*4+3 = 31. A repeated key means the path circles without landing.
			if(!passed.Add(((row * _gridMaker.columnCount) + column) * 4 + (int)direction))
				break;

			Grid cell = _gridMaker.gridArray[row, column];
			// A cell taken earlier in this walk still shows its old kind, so it is treated as DOT
			// and passed.
			switch(cells.Contains(cell) ? GridChild.DOT : cell.childName)
			{
				case GridChild.ARROW:
					// The walk goes on from the arrow's cell in the arrow's direction.
					direction = cell.GetArrowDirection();
					break;
				case GridChild.TELEPORT:
					// Jumps to the first other teleport in teleportList and leaves it in that
					// teleport's arrow direction.
					Grid exit = _gridMaker.teleportList.Find(t => t != cell);
					row = exit.rowIndex;
					column = exit.columnIndex;
					direction = exit.GetArrowDirection();
					break;
				case GridChild.AVAILABLE:
					// Ordinary blocks land on open cells; designated blocks pass over them.
					if(!designated)
					{
						cells.Add(cell);
						// A landing changes what this cell does for the rest of the walk, so cells
						// passed before may be crossed again without counting as a loop.
						passed.Clear();
					}
					break;
				case GridChild.DESIGNATED_CELL:
					if(designated)
					{
						cells.Add(cell);
						passed.Clear();
					}
					break;
				case GridChild.BLOCKING_CELL:
					// A blocking cell always ends the walk; an ordinary block's dot lands on it as
					// its last.
					if(!designated)
						cells.Add(cell);
					return cells;
				case GridChild.DOT:
				case GridChild.NULL:
				case GridChild.WORMHOLE_CELL:
					break;
				// Any other kind of cell stops the dots short.
				default:
					return cells;
			}
		}
		return cells;
	}

	/// <summary>
	/// RIGHT, like any value not listed, gives LEFT.
	/// </summary>
	static Swipe Opposite(Swipe direction)
	{
		switch(direction)
		{
			case Swipe.UP: return Swipe.DOWN;
			case Swipe.DOWN: return Swipe.UP;
			case Swipe.LEFT: return Swipe.RIGHT;
			default: return Swipe.LEFT;
		}
	}

	/// <summary>
	/// True while any block in firstMoveController has not moved.
	/// </summary>
	bool FirstBlockWaiting()
	{
		for (int i = 0; i < _gridMaker.firstMoveController.Count; i++)
		{
			if(!_gridMaker.firstMoveController[i].hasMoved)
				return true;
		}
		return false;
	}

	void ShowPopFirstBlock()
	{
		GameMode mode = GameManager.instance.gameMode;
		if(mode == GameMode.QUOTES || mode == GameMode.RIDDLE)
			InGameState.instance.ShowPopFirstBlock();
		else
			PuzzlePreviewState.ShowPopFirstBlock();
	}

	/// <summary>
	/// Modes not listed fall through to the create-puzzle solved event.
	/// </summary>
	void Win()
	{
		Dot.instance.AnimateWin();
		switch(GameManager.instance.gameMode)
		{
			case GameMode.QUOTES:
			case GameMode.RIDDLE:
				InGameState.instance.ShowWin();
				break;
			case GameMode.TUTORIAL:
				GameManager.instance.tutorialPanel.GetComponent<TutorialController>().FinishTutorial();
				break;
			case GameMode.MY_PUZZLE:
			case GameMode.RANDOM:
				this.DispatchGlobalEvent(MyPuzzleEvents.EVENT_SHOW_WIN);
				break;
			default:
				this.DispatchGlobalEvent(CreatePuzzleEvents.EVENT_PUZZLE_SOLVED);
				break;
		}
	}

	/// <summary>
	/// isMoving while the lines grow or shrink; shrunk lines are put away.
	/// </summary>
	IEnumerator AnimateLines()
	{
		// Polls once a frame until no line is flagged isReady or isReverse. After an undo,
		// hasMoved is false by then, and that is when the lines are reset.
		isMoving = true;
		while(_content.LineList.Exists(l => l.isReady || l.isReverse))
			yield return null;
		if(!hasMoved)
			DisableLines();
		isMoving = false;
	}
	#endregion

	#region UNDO
	void UndoMove()
	{
		GameManager gm = GameManager.instance;
		for (int i = _moveGroup.Count - 1; i >= 0; i--)
		{
			DotController block = _moveGroup[i];
			// usedDotCount has to drop before PutBack, which empties targetGrid.
			gm.usedDotCount -= block.targetGrid.Count;
			block.PutBack();
			for (int ii = 0; ii < block.DotList.Count; ii++)
			{
				Line line = block._content.LineList[ii];
				// Flags the line to shrink back; AnimateLines then waits on it and resets it.
				line.isReady = false;
				line.counter = 0;
				line.isReverse = true;
			}
			block.StartCoroutine(block.AnimateLines());
			block._gridMaker.playerBlocks.Remove(block);
			gm.RemoveUsedBlock(block.gameObject);
		}
	}

	/// <summary>
	/// The dots back in the block, their cells back to their own kind.
	/// </summary>
	void PutBack()
	{
		for (int i = 0; i < targetGrid.Count; i++)
		{
			// Undoes the DOT mark that Move set, so other blocks can land there again.
			targetGrid[i].ResetChildName();
		}
		for (int i = 0; i < _usedDotList.Count; i++)
		{
			_usedDotList[i].SetActive(false);
			Dot.instance.dotList.Remove(_usedDotList[i]);
		}
		targetGrid.Clear();
		_usedDotList.Clear();
		hasMoved = false;
		dotCountLabel.GetComponent<UILabel>().text = _countText;
		SetActiveUndo(false);
		GetComponent<BoxCollider>().enabled = true;
	}

	public void ResetBlocks()
	{
		// Puts the dots back and resets the lines at once, with no shrink animation.
		PutBack();
		DisableLines();
	}

	public void DisableLines()
	{
		for (int i = 0; i < DotList.Count; i++)
		{
			_content.LineList[i].isReverse = false;
			_content.LineList[i].ResetLine();
		}
	}

	public void ResetMoveFlags()
	{
		// Clears only the flags; cells, dots and tallies stay as they are.
		hasMoved = false;
		isMoving = false;
	}

	public void SetActiveUndo(bool active)
	{
		_undo.SetActive(active);
	}
	#endregion
}
