/*
 * Builds the board of Grid cells and indexes it. InitGridMaker sizes the board from StageMaker,
 * optionally instantiates cells from saved item data through CreateGrid, then SaveGridArray walks
 * the children in row-major order into gridArray, sorts cells into per-kind lists, counts dots,
 * hides every cell and, when GetTutorialStatus returns false, pops them back in with a random
 * tween. ResetGrid destroys the cells, empties the lists and clears the loaded flag so the board
 * can be built again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridMaker : MonoBehaviour {

	/// <summary>
	/// Set in Awake and again in CreateGrid; Grid reaches targetBlock through it.
	/// </summary>
	public static GridMaker instance;

	 public int rowCount;
	 public int columnCount;
	public int totalBlockCount;

	public Grid[,] gridArray;
	public Grid targetGrid;
	public Block targetBlock;

	public bool hasFirstBlock;

	public List<Grid> targetGridList = new List<Grid>();

	public List<Grid> targetArrow = new List<Grid>();

	public List<Grid> teleportList = new List<Grid>();
	public List<Grid> partnerOppList = new List<Grid>();
	public List<Grid> partnerSameList = new List<Grid>();

	public List<DotController> partnerOppController = new List<DotController>();
	public List<DotController> partnerSameController = new List<DotController>();
	public List<DotController> firstMoveController = new List<DotController>();
	public List<Grid> availableList = new List<Grid>();
	public List<Grid> remainingList = new List<Grid>();
	public List<bool> hasMovedList = new List<bool>();
	public List<DotController> playerBlocks = new List<DotController>();

	public List<GameObject> allGrid = new List<GameObject>();
	public List<GameObject> allGridCached = new List<GameObject>();
	
	public List<GridChild> newObjecttoLoad = new List<GridChild>();

	int childIndex;

	StageMaker _stageMaker;

	void Awake()
	{
		instance = this;
		ClearList();
		_stageMaker = gameObject.GetComponent<StageMaker>();
	}

	SavedDataManager sdm;
	// Use this for initialization
	void Start () {
		sdm = SavedDataManager.instance;
		InitGridMaker(null);
	
		if(GameManager.instance.gameMode == GameMode.TUTORIAL)
			transform.localPosition = new Vector3(transform.localPosition.x, -100);
	}

	bool _gridIsLoaded = false;
	/// <summary>
	/// _gridIsLoaded makes repeat calls do nothing until ResetGrid clears it. Scale by size:
	/// rowCount 5 gives 0.95 and a 4 by 6 board gives 0.8; CreateGrid may then set 0.9, so a 7 by 5
	/// board ends at 0.9.
	/// </summary>
	public void InitGridMaker(Dictionary<string, object> gridData)
	{
		if(_gridIsLoaded)
			return;
		

			rowCount = StageMaker.instance.rowSize;
			columnCount = StageMaker.instance.columnSize;
		if(rowCount == 5)
		{
			transform.localScale = Vector3.one * 0.95f;
		}
		else if(rowCount > 5 || columnCount > 5)
		{
			transform.localScale = Vector3.one * 0.8f;
		}
		
		// With null data, CreateGrid returns at once, so SaveGridArray needs rowCount ×
		// columnCount cell children to exist already. Given data always builds the grid.
		if(gridData != null || !GridIsCreated())
			CreateGrid(gridData);
		
		SaveGridArray();
		_gridIsLoaded = true;
	}
	
	/// <summary>
	/// Child i*columnCount+ii must be the cell at row i, column ii, which holds because CreateGrid
	/// instantiates in that order. Partner, first-block, block, obstacle and designated cells each
	/// add one to GameManager's dotCount; AVAILABLE, DESIGNATED_CELL and BLOCKING_CELL cells go to
	/// availableList and totalBlockCount, all others to remainingList. Only allGrid is cleared
	/// here; the other lists are emptied by ClearList.
	/// </summary>
	public void SaveGridArray()
	{
		gridArray = new Grid[rowCount,columnCount];

		allGrid.Clear();
		totalBlockCount = 0;
		GameManager.instance.dotCount = 0;
		childIndex = 0;
		for (int i = 0; i < rowCount ; i++)
		{
			for (int ii = 0; ii < columnCount; ii++)
			{
				Grid grid = transform.GetChild(childIndex).GetComponent<Grid>();
				grid.rowIndex = i;
				grid.columnIndex = ii;
				gridArray[i,ii]= grid;
				grid.gameObject.name = "Grid(" + i + "," + ii + ")";

				childIndex ++;


				switch(grid.childName)
				{
					case GridChild.TELEPORT:
						teleportList.Add(grid);
						break;
					case GridChild.PARTNER_OPP:
						partnerOppList.Add(grid);
						// Partner and first-block cells are expected to hold a DotController on
						// child 0, since the GetComponent result goes straight into the lists.
						partnerOppController.Add(grid.transform.GetChild(0).GetComponent<DotController>());
						GameManager.instance.dotCount += 1;
						break;
					case GridChild.PARTNER_SAME:
						partnerSameList.Add(grid);
						partnerSameController.Add(grid.transform.GetChild(0).GetComponent<DotController>());
						GameManager.instance.dotCount += 1;
						break;
					case GridChild.FIRST_BLOCK:
						// Stores the flag's value at load time, one entry per FIRST_BLOCK cell, in
						// the same order as firstMoveController.
						hasMovedList.Add(grid.transform.GetChild(0).GetComponent<DotController>().hasMoved);
						firstMoveController.Add(grid.transform.GetChild(0).GetComponent<DotController>());
						GameManager.instance.dotCount += 1;
						break;
					case GridChild.BLOCK:
					case GridChild.OBSTACLE:
					case GridChild.DESIGNATED:
						GameManager.instance.dotCount += 1;
						break;
				}

				if(grid.childName == GridChild.AVAILABLE || grid.childName == GridChild.DESIGNATED_CELL || grid.childName == GridChild.BLOCKING_CELL)
				{
					totalBlockCount++;
					availableList.Add(grid);
				}
				else{
					remainingList.Add(grid);
				}
				// Cells are hidden here and shown again by ActivatePins.
				grid.gameObject.SetActive(false);
				allGrid.Add(grid.gameObject);
				
				CheckNewObject(grid.childName);
			}
		}

		if(!SavedDataManager.instance.GetTutorialStatus())
		{
			AnimatePins(true);
		}

	}

	/// <summary>
	/// Queues each listed kind the first time it is met and records it in saved data so later loads
	/// skip it; common kinds and multiplayer games are ignored.
	/// </summary>
	public void CheckNewObject(GridChild childname)
	{
		if(childname == GridChild.NULL ||childname == GridChild.AVAILABLE || childname == GridChild.DOT || childname == GridChild.BLOCK || childname == GridChild.UNUSED || childname == GridChild.DESIGNATED_CELL || GameManager.instance.gameMode == GameMode.MULTIPLAYER )
			return;
			
		if(!sdm.GetNewObject(childname.ToString()))
		{

			newObjecttoLoad.Add(childname);
			sdm.SaveNewObject(childname.ToString(), true);
		}
	}

	/// <summary>
	/// Sets every child's active state to status as a side effect, then returns the children in
	/// order.
	/// </summary>
	public List<GameObject> GetPins(bool status)
	{
		List<GameObject> tempObj = new List<GameObject>();
		
		for(int i = 0; i < transform.childCount ; ++i)
		{
			transform.GetChild(i).gameObject.SetActive(status);
			tempObj.Add(transform.GetChild(i).gameObject);
		}
		
		return tempObj;
	}

	public void AnimatePins(bool activate)
	{
		if(activate)
		{
			ActivatePins();
		}
		else
		{
			DeactivatePins();
		}
	}
	void ActivatePins()
	{
		if(allGrid.Count == 0)
		{
			return;
			
		}
		
		List<GameObject> tempObj = new List<GameObject>();
		tempObj.AddRange(allGrid);
		
		// Picking and removing a random index each pass visits every cell once in shuffled order;
		// each starts at zero scale, any running tween is stopped, and it springs to full size
		// over 0.8 s after a delay of up to 0.5 s.
		while(tempObj.Count > 0)
		{
			int rand = Random.Range(0, tempObj.Count);
			tempObj[rand].transform.localScale = Vector3.zero;
			iTween.Stop(tempObj[rand]);
			tempObj[rand].SetActive(true);
			
			iTween.ScaleTo(tempObj[rand], iTween.Hash("delay", Random.Range(0, 0.5f),
			                                          "scale", Vector3.one,
			                                          "time", 0.8f,
			                                          "easetype", iTween.EaseType.elastic
			                                          ));
			
			tempObj.RemoveAt(rand);
		}

		// With an empty allGrid the method returns earlier, so no start sound plays.
		Invoke("GameStart", 0.3f);
	}

	void GameStart()
	{
        static_audiomanager.getInstance.play_sfx(SFX.GAME_START);
	}

	void DeactivatePins()
	{
		List<GameObject> tempObj = new List<GameObject>();
		tempObj.AddRange(allGrid);
		
		while(tempObj.Count > 0)
		{
			int rand = Random.Range(0, tempObj.Count);
			
			iTween.Stop(tempObj[rand]);
			tempObj[rand].SetActive(true);
			
			// The scale-out uses local scale and ignores timescale, so it runs even while time is
			// stopped; each tween hands its object to OnCompletePinAnimate.
			iTween.ScaleTo(tempObj[rand], iTween.Hash("scale", Vector3.zero,
			                                          "time", Random.Range(0.1f, 0.3f),
			                                          "easetype", iTween.EaseType.easeInBack,
			                                          "islocal", true,
			                                          "ignoretimescale", true,
			                                          "oncomplete", "OnCompletePinAnimate",
			                                          "oncompletetarget", this.gameObject,
			                                          "oncompleteparams", tempObj[rand]));
			
			tempObj.RemoveAt(rand);
		}
	}


	/// <summary>
	/// Outside tutorial mode the cell is deactivated once it has shrunk; in tutorial mode it stays
	/// active at zero scale.
	/// </summary>
	void OnCompletePinAnimate(GameObject go)
	{
		if(GameManager.instance.gameMode != GameMode.TUTORIAL)
			go.SetActive(false);
	}
	/// <summary>
	/// Row and column from the data replace StageMaker's sizes; item_list holds one entry per cell
	/// in row-major order, each with kind code, direction code and dot count. Cells are spaced 120
	/// units: for 3 columns x starts at -(120*2)/2 = -120 and steps to 0 and 120; for 3 rows y
	/// starts at 120*3/2 = 180 and drops 120 per row.
	/// </summary>
	public void CreateGrid(Dictionary<string, object> gridData)
	{
		instance = this;

		if(gridData == null)return;
		
		childIndex = 0;
		
		rowCount = int.Parse(gridData["row"].ToString());
		columnCount = int.Parse(gridData["column"].ToString());
		
		
		if(rowCount > 6 || columnCount > 5)
		{
			transform.localScale = Vector3.one * 0.9f;
		}
		List<object> itemList = (List<object>)gridData["item_list"];
		/*=======================MOVEMENT================GRID===================*/
		
		float xPosition = (- ((120)* (columnCount-1)))/2;
		float yPosition = (120)* rowCount/2;
		int itemCount = 0;
		for (int i = 0; i < rowCount ; i++)
		{
			for( int ii = 0; ii < columnCount; ii++)
			{
				GameObject gridObject = Instantiate(Resources.Load("Prefabs/Ingame/Grid", typeof(GameObject))) as GameObject;
				
				gridObject.transform.parent = transform;
				
				gridObject.transform.localPosition = new Vector3(xPosition, yPosition);
				gridObject.transform.localScale = Vector3.one;
				gridObject.SetActive(true);
				//MAKE BOX 100
				gridObject.GetComponent<UISprite>().width = 100;

				xPosition += (120);

				//GridChild
				List<object> item = itemList[itemCount] as List<object>;
				
				Grid grid = gridObject.GetComponent<Grid>();
				// Kind, direction and count must all be assigned before CreateChild, which reads
				// them to build the occupant.
				grid.Init();
				grid.childName = SavedDataManager.GridName(int.Parse(item[0].ToString()));
				grid.arrowDirection = SavedDataManager.Direction(int.Parse(item[1].ToString()));
				grid.blockdotCount = int.Parse(item[2].ToString());
				grid.CreateChild();
				
				itemCount++;
				
			}
			
			yPosition -= (120);
			xPosition = (- ((120)* (columnCount-1)))/2;
		}
		
		
		
	}
	
	/// <summary>
	/// Destroy is deferred to the end of the frame, so the old cells still appear among the
	/// children until then. Clearing _gridIsLoaded lets InitGridMaker build again.
	/// </summary>
	public void ResetGrid()
	{
	
		ClearList();
		foreach(Transform child in gameObject.transform)
		{
			Destroy(child.gameObject);
		}
		
		_gridIsLoaded = false;
		Dot.instance.dotCount = 0;
	}
	
	/// <summary>
	/// Each player block's lists are emptied before playerBlocks itself is cleared.
	/// </summary>
	void ClearList()
	{

		foreach(DotController dc in playerBlocks)
		{
			dc.DotList.Clear();
			dc._usedDotList.Clear();
			dc.targetGrid.Clear();
		}
		
		teleportList.Clear();
		playerBlocks.Clear();
		remainingList.Clear();
		availableList.Clear();
		allGridCached.Clear();
		allGrid.Clear();
		
		firstMoveController.Clear();
		hasMovedList.Clear();
		
		partnerOppController.Clear();
		partnerSameController.Clear();
		
		partnerSameList.Clear();
		partnerOppList.Clear();
	}
	
	
	bool GridIsCreated()
	{
		return (rowCount > 0 && columnCount > 0);
	}
}
