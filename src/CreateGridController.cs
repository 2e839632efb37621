/*
 * Builds a board of cells spaced 120 units apart, places dragged items on the nearest cell and
 * keeps a dictionary of the board up to date. Start subscribes to global events: item-moving
 * events run CheckGrid, which stores the nearest cell in selectedObject, and item-dropped events
 * run OnItemDrop, which places the item on that cell. Each change to the board ends with
 * CheckNull, which clears empty cells and recounts labels, and then CreateData, which rebuilds
 * GridData and sends count events. EditGrid rebuilds a saved puzzle, pairing saved entries with
 * cells by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Com.EpixCode.Util.Events;

public class CreateGridController : MonoBehaviour
{
	/// <summary>
	/// Nearest cell from the last CheckGrid, or null when no cell is within 0.15. OnItemDrop and
	/// ResetSelectedGrid act on it.
	/// </summary>
	private GameObject selectedObject;

	/// <summary>
	/// Cells in row-major order, so the cell at row i and column j is at index i * column + j.
	/// GridData's item_list uses the same order.
	/// </summary>
	private List<Grid> gridList = new List<Grid>();	

	/// <summary>
	/// Rebuilt by CreateData with the keys item_list, row and column.
	/// </summary>
	private Dictionary<string,object> _gridData;

	public Dictionary<string,object> GridData
	{
		get{return _gridData;}
	}

	int rowCount;
	int columnCount;
	/// <summary>
	/// Set by OnItemDrop when it sends the placed event with the popup flag. CreateData reads it
	/// and then clears it.
	/// </summary>
	bool didShowItemPopup;

	/// <summary>
	/// Number of teleport and partner items on the board. CreateData sets them to zero and then
	/// counts them again.
	/// </summary>
	int teleportDropCounter;
	int partnerOppositeCounter;
	int partnerSameCounter;

	void Start()
	{
		// Start must run before any grid is built, because CreateData adds entries to this
		// dictionary.
		_gridData = new Dictionary<string, object>();

		EventExtension.AddGlobalEventListener(this,"EVENT_ITEM_DROPPED",
											  ItemDropHandler);

		EventExtension.AddGlobalEventListener(this,"EVENT_ITEM_MOVING",
											  ItemMovingHandler);
	}
	
	/// <summary>
	/// Cells are centred on x. For column 3, xPosition starts at -((120 * 2) / 2) = -120, which
	/// gives x values of -120, 0 and 120. For row 3, y starts at 180 and steps to 60 and then -60.
	/// </summary>
	public void CreateGrid(int row = 0,int column = 0)
	{
		rowCount = row;
		columnCount = column;

		// Boards with more than five rows scale the whole controller to 0.85. Nothing here sets
		// the scale back.
		if(rowCount > 5)
		{
			transform.localScale = Vector3.one * 0.85f;
		}
		float xPosition = - ((120 * (column - 1)) / 2);
		float yPosition = (120 * row) / 2;

		for (int i = 0; i < row; i++)
		{
			for (int j = 0; j < column; j++)
			{
				GameObject go = Instantiate(Resources.Load("Prefabs/GUI/GridContainer",typeof(GameObject))) as GameObject;
				go.transform.parent = transform;
				go.transform.localPosition = new Vector3(xPosition,yPosition);
				go.SetActive(true);
				// Names such as "2_0" record the row and column of the cell.
				go.name = i + "_" + j;
				xPosition = xPosition + 120;
				Grid grid = go.GetComponent<Grid>();
				// Cells start disabled and NULL until an item is placed on them.
				grid.enabled = false;
				grid.childName = GridChild.NULL;

				gridList.Add(grid);
			}
			yPosition = yPosition - 120;
			xPosition = -((120 * (column - 1)) / 2);
		}

		// The coroutine resizes the widgets one frame later, after CreateData has already run.
		StartCoroutine(SetGridDimensions());

		CreateGridLine(row,column);

		CreateData();
	}

	IEnumerator SetGridDimensions()
	{
		yield return null;
		// Each widget gets 100 x 100 inside its 120-unit step, which leaves a 20-unit gap between
		// neighbouring cells.
		foreach (Grid grid in gridList) 
		{
			UIWidget gridWidget = grid.gameObject.GetComponent<UIWidget>();
			gridWidget.depth = 0;
			gridWidget.SetDimensions(100,100);
		}
	}

	/// <summary>
	/// Length is 120 * row - 20; row 3 gives 340. Vertical lines start 60 right of the first cell,
	/// halfway between columns, at the top edge plus 50. Horizontal lines start 50 left of the
	/// first cell and 60 below the top edge, then step down by 120. Both loops draw row - 1 lines
	/// of that length, so the lines fit the cells when row equals column, as in EditGrid.
	/// </summary>
	private void CreateGridLine(int row,int column)
	{
		float distance = (120 * row) - 20;
		float xPos = - ((120 * (column - 1)) / 2) + 60;
		float yPos = (120 * row) / 2;
		
		for (int i = 0; i < row - 1; i++)
		{
			GameObject go = Instantiate(Resources.Load("Prefabs/Lines/GridLine")) as GameObject;
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(xPos,yPos + 50);
			go.transform.localScale = Vector3.one;
			LineRenderer lineRender = go.GetComponent<LineRenderer>();
			lineRender.SetPosition(1,new Vector3(0,0,1));
			lineRender.SetPosition(1,new Vector3(0,-distance,1));
			lineRender.SetWidth(0.01f,0.01f);
			xPos = xPos + 120;
		}
		
		float xLinePos = - ((120 * (column - 1)) / 2);
		float yLinePos = (120 * row) / 2 - 60;
		
		for (int i = 0; i < row - 1; i++)
		{
			GameObject go = Instantiate(Resources.Load("Prefabs/Lines/GridLine")) as GameObject;
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(xLinePos - 50,yLinePos);
			go.transform.localScale = Vector3.one;
			LineRenderer lineRender = go.GetComponent<LineRenderer>();
			lineRender.SetPosition(1,new Vector3(0,0,1));
			lineRender.SetPosition(1,new Vector3(distance,0,1));
			lineRender.SetWidth(0.01f,0.01f);
			yLinePos = yLinePos - 120;	   
		}
	}
	
	/// <summary>
	/// Builds a square board of selectedRow cells and reads the saved puzzle. Each item_list entry
	/// is [kind number, direction number, dot count], taken by the same index as the cell, so the
	/// saved list needs at least as many entries as there are cells. For each non-NULL kind, it
	/// places a draggable container under the cell and an item Grid inside it, copies the item's
	/// details onto the cell, and hands the item to PuzzleDragDropItem.
	/// </summary>
	public void EditGrid()
	{
		int puzzleIndex = CreatePuzzleManager.instance.puzzleToPreviewIndex;
		int rowNumber = CreatePuzzleManager.instance.selectedRow;
		CreateGrid(rowNumber,rowNumber);

		Dictionary<string, object> details = (Dictionary<string, object>)SavedDataManager.SavedPuzzleWithIndex (puzzleIndex, rowNumber);
		List<object> savedItemList = (List<object>)details["item_list"];
		for (int i = 0; i < gridList.Count; i++) 
		{
			List<object> item = savedItemList [i] as List<object>;
			
			if (SavedDataManager.GridName(int.Parse(item [0].ToString ())) != GridChild.NULL)
			{
				Grid boardGrid = gridList [i];				

				GameObject goc = Instantiate(Resources.Load("Prefabs/GUI/DraggableGridContainer",typeof(GameObject))) as GameObject;
				goc.transform.parent = boardGrid.transform;
				goc.transform.localPosition = Vector3.zero;
				goc.transform.localScale = Vector3.one;

				GameObject go = Instantiate(Resources.Load("Prefabs/Ingame/Grid",typeof(GameObject))) as GameObject;			
				Grid grid = go.GetComponent<Grid>();
				grid.Init();
				grid.childName = SavedDataManager.GridName(int.Parse(item [0].ToString()));
				grid.arrowDirection = SavedDataManager.Direction(int.Parse(item [1].ToString()));
				grid.blockdotCount = int.Parse(item [2].ToString());
				// CreateChild is called only after kind, direction and dot count have been set.
				grid.CreateChild();
				grid.enabled = false;

				go.SetActive(true);							
				go.AddComponent<GridContent>();
				go.GetComponent<GridContent>().gridContent = grid.childName;
				go.GetComponent<GridContent>().arrowDirection = grid.arrowDirection;

				SetNewGridDetails(boardGrid,grid);

				goc.GetComponent<PuzzleDragDropItem>().AddGridToBoard(grid);

			}									
		}

		CheckNull();

		CreateData();
	}
	
	/// <summary>
	/// Scans every cell for the smallest world-space distance to go; the first cell sets the
	/// starting value and ties keep the earlier cell. For distances 0.3, 0.1 and 0.2 the second
	/// cell wins. If the winning distance is over 0.15, nothing is selected. An empty list also
	/// leaves the selection null.
	/// </summary>
	public void CheckGrid(GameObject go)
	{
		selectedObject = null;
		float tileDist = 0;
		GameObject nearestObject = null;

		for (int i = 0; i < gridList.Count; i++) 
		{
			Grid grid = gridList[i];
			if(i == 0)
			{
				tileDist = Vector3.Distance(go.transform.position,grid.gameObject.transform.position);
				nearestObject = grid.gameObject;
			}
			float dist = Vector3.Distance(go.transform.position,grid.gameObject.transform.position);
			if(dist < tileDist)
			{   
				tileDist = dist;
				nearestObject = grid.gameObject;
			}
		}

		if(tileDist > 0.15f)
		{
			nearestObject = null;
		}

		selectedObject = nearestObject;
	}		

	public void OnItemDrop(GameObject go)
	{
		Debug.Log("OnItemDrop callledddd >>>>");
		static_audiomanager.getInstance.play_sfx(SFX.BUTTONS);
		didShowItemPopup = false;
		PuzzleDragDropItem item = go.GetComponent<PuzzleDragDropItem>();
		if(selectedObject != null)
		{				
			// A cell holds only one item, so any item already on the cell is destroyed first.
			if(selectedObject.transform.childCount > 0)
			{
				Debug.Log(selectedObject.name);
				NGUITools.Destroy(selectedObject.transform.GetChild(0).gameObject);
			}			
			item.transform.parent = selectedObject.transform;
			item.transform.localPosition = Vector3.zero;
			// Turning the object off and on again makes its disable and enable callbacks run again
			// under its new parent.
			item.gameObject.SetActive(false);
			item.gameObject.SetActive(true);

			// The item's Grid is expected two levels down, at the first child of the first child.
			Grid sourceGrid = go.transform.GetChild(0).GetChild(0).GetComponent<Grid>();
			Grid grid = selectedObject.GetComponent<Grid>();
			SetNewGridDetails(grid,sourceGrid);
			
			item.ResetDraggableItem();	
			// Sends the placed event with the popup flag set to true. It also marks
			// didShowItemPopup, so the count events of this drop are skipped.
			if(item.willShowItemPopup)
			{
				didShowItemPopup = true;
				EventExtension.DispatchGlobalEvent(this,"EVENT_ITEM_PLACED",sourceGrid.childName,
					                               sourceGrid.transform.position, true);
			}	
			
			if(item.isButton)
			{
				// Clearing onClick before adding the handler keeps one handler on the item,
				// however many times it is dropped.
				UIEventListener.Get(item.gameObject).onClick = null;
				UIEventListener.Get(item.gameObject).onClick += ItemButtonClicked;
			}
		}
		else
		{
			// A dropped item with no cell near enough is destroyed, but only when its isActive
			// flag is set.
			if(item.isActive)
			{
				NGUITools.Destroy(go);
				Debug.Log("Destroy");
			}
		}
		
		CheckNull();
		
		CreateData();
	}

	/// <summary>
	/// Resets the counters, then sets every cell that has no child to NULL, zero dots and disabled.
	/// It then adds each cell's share back through UpdateLabelCount.
	/// </summary>
	private void CheckNull()
	{
		CreatePuzzleState.instance.ResetLabelCount();
		foreach (Grid grid in gridList)
		{
			if(grid.transform.childCount == 0)
			{
				grid.blockdotCount = 0;
				grid.enabled = false;
				grid.childName = GridChild.NULL;
			}

			UpdateLabelCount (grid);
		}
	}

	/// <summary>
	/// Copies kind, dot count, direction and indices; the enabled state of the cell is not changed.
	/// </summary>
	private void SetNewGridDetails(Grid grid,Grid sourceGrid)
	{
		grid.childName = sourceGrid.childName;
		grid.blockdotCount = sourceGrid.blockdotCount;
		grid.arrowDirection = sourceGrid.arrowDirection;
		grid.rowIndex = sourceGrid.rowIndex;
		grid.columnIndex = sourceGrid.columnIndex;
	}

	private void CreateData()
	{
		// The counters must be zero before the loop below counts them again.
		ResetDropItemCounter();
		if(_gridData != null)
		{
			// Dictionary.Add throws if a key already exists, so the old entries are cleared before
			// the keys are added again.
			_gridData.Clear();		
		}		

		List<object> itemList = new List<object>();

		foreach (Grid grid in gridList)
		{
			// Each cell becomes [kind number, direction number, dot count]. For example, a cell
			// with a partner item adds 1 to its counter while its entry is built.
			List<object> item = new List<object>();
			item.Add(SavedDataManager.GridNameNumber(grid.childName));
			item.Add(SavedDataManager.DirectionNumber(grid.arrowDirection));
			item.Add(grid.blockdotCount);
			itemList.Add (item);
			CountItem(grid.childName);
		}

		_gridData.Add("item_list",itemList);
		
		_gridData.Add("row",rowCount);
		_gridData.Add("column",columnCount);

		// The scroll count events are skipped after a drop that raised the item popup, for that
		// drop only.
		if(!didShowItemPopup)
		{
			UpdateItemCount();
		}
		didShowItemPopup = false;
	}

	private void ItemDropHandler(Com.EpixCode.Util.Events.EpixEvents.EventObject eventObject)
	{
		// The first parameter is expected to be the dragged GameObject.
		GameObject activeObject = eventObject.Params[0] as GameObject;

		// When Item Dropped.
		OnItemDrop(activeObject);
	}

	private void ItemMovingHandler(Com.EpixCode.Util.Events.EpixEvents.EventObject eventObject)
	{
		GameObject activeObject = eventObject.Params[0] as GameObject;

		// When Item moving.
		CheckGrid(activeObject);
	}

	private void ResetDropItemCounter()
	{
		teleportDropCounter = 0;
		partnerOppositeCounter = 0;
		partnerSameCounter = 0;
	}

	private void CountItem(GridChild childName)
	{
		// Only teleport and the two partner kinds are counted; other kinds are ignored.
		if(childName == GridChild.TELEPORT)
		teleportDropCounter++;

		if(childName == GridChild.PARTNER_OPP)
			partnerOppositeCounter++;

		if(childName == GridChild.PARTNER_SAME)
			partnerSameCounter++;
	}

	private void UpdateItemCount()
	{
		// Sends one event for each of the three kinds, with the current count, even when the count
		// is zero.
		EventExtension.DispatchGlobalEvent(this,"EVENT_ITEM_SCROLL_COUNT",
			                               GridChild.TELEPORT,teleportDropCounter);

		EventExtension.DispatchGlobalEvent(this,"EVENT_ITEM_SCROLL_COUNT",
			                               GridChild.PARTNER_OPP,partnerOppositeCounter);

		EventExtension.DispatchGlobalEvent(this,"EVENT_ITEM_SCROLL_COUNT",
			                               GridChild.PARTNER_SAME,partnerSameCounter);
	}

	// Show Popup is false for Drop button click input.
	private void ItemButtonClicked(GameObject go)
	{
		// Finds the cell nearest to the button again before sending the placed event, with the
		// popup flag set to false.
		CheckGrid(go);
		Grid sourceGrid = go.transform.GetChild(0).GetChild(0).GetComponent<Grid>();
		EventExtension.DispatchGlobalEvent(this,"EVENT_ITEM_PLACED",sourceGrid.childName,
		                                   sourceGrid.transform.position,false);
	}

	/// <summary>
	/// Removes the item from each occupied cell; CheckNull then sets those cells back to NULL.
	/// </summary>
	public void ResetGrid()
	{
		foreach (Grid grid in gridList) 
		{
			if(grid.transform.childCount > 0)
			{
				NGUITools.Destroy(grid.transform.GetChild(0).gameObject);
			}
		}
		
		CheckNull();
		
		CreateData();
	}

	// RESET SELECTED GRID ITEM
	public void ResetSelectedGrid()
	{
		// Acts on the cell from the last CheckGrid. With no selection, only the counts and data
		// are refreshed.
		if(selectedObject != null)
		{
			if(selectedObject.transform.childCount > 0)			
			{
				NGUITools.Destroy(selectedObject.transform.GetChild(0).gameObject);
				Debug.Log(" ResetSelectedGrid ");
			}
		}

		CheckNull();
		
		CreateData();
	}

	/// <summary>
	/// Available, blocking and designated cells add 1 to the available count. Obstacle and
	/// designated items add 1 dot. Block, partner and first-block items add their own dot count, so
	/// a block with 3 dots adds 3. A NULL cell adds its dot count, which CheckNull has set to 0
	/// when the cell is empty.
	/// </summary>
	public void UpdateLabelCount(Grid grid)
	{
		CreatePuzzleState createPuzzleState = CreatePuzzleState.instance;
		
		switch (grid.childName)
		{
		case GridChild.AVAILABLE:
		case GridChild.BLOCKING_CELL:
		case GridChild.DESIGNATED_CELL:
			createPuzzleState.UpdateAvailableCount(1);
			break;
		case GridChild.OBSTACLE:
		case GridChild.DESIGNATED:
			createPuzzleState.UpdateDotCount(1);
			break;
		case GridChild.BLOCK:
		case GridChild.PARTNER_OPP:
		case GridChild.PARTNER_SAME:
		case GridChild.FIRST_BLOCK:
			createPuzzleState.UpdateDotCount(grid.blockdotCount);
			break;
		case GridChild.NULL:
			createPuzzleState.UpdateDotCount(grid.blockdotCount);
			break;
		default:
			break;
		}

		createPuzzleState.UpdateCountLabel();
	}
}
