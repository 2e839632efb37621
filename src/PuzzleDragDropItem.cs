/*
 * Makes an item that can be dragged and dropped, broadcasts global events while it moves and when
 * it is released, and can host a Grid on a board. Each drag step marks the item active and sends
 * EVENT_ITEM_MOVING. A release sends EVENT_ITEM_DROPPED. AddGridToBoard moves a Grid under the
 * board, runs UpdateUI on the Grid found under this item, and then restores the drag settings
 * through ResetDraggableItem. GetGrid returns whatever Grid the last UpdateUI call found.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleDragDropItem : UIDragDropItem {

	public const string EVENT_ITEM_DROPPED = "EVENT_ITEM_DROPPED";
	public const string EVENT_ITEM_MOVING = "EVENT_ITEM_MOVING";

	public GameObject prefab;
	public CreateGridController createGridController;
	public bool isActive;
	public bool willShowItemPopup;
    public bool isButton;

	public GameObject board;

	Grid _grid;
	Transform _gridTransform;

    private Dictionary<GridChild, Color> _colorSet = new Dictionary<GridChild, Color>();

    UpdateUI newUIUpdate;


	protected override void OnDragDropMove (Vector3 delta) {
		// isActive is set before the event goes out, so listeners to EVENT_ITEM_MOVING already see
		// the item as active.
		isActive = true;
		this.DispatchGlobalEvent(EVENT_ITEM_MOVING, gameObject);
        base.OnDragDropMove(delta);
	}

	protected override void OnDragDropRelease (GameObject surface) {
        this.DispatchGlobalEvent(EVENT_ITEM_DROPPED, gameObject);

		// When a createGridController is assigned, the early return leaves isActive true after the
		// drop.
		if(createGridController != null){

			return;
		}

		isActive = false;
    }

	protected override void Start () {
		// Base start-up runs only while mParent is null; otherwise the cached references stay as
		// set elsewhere, for example by InitItem.
		if(mParent == null){
			base.Start();
		}
	}

	public void InitItem () {
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	public void ResetDraggableItem () {
		// int.MinValue as the touch id means no touch is being tracked, so the next press starts a
		// fresh drag.
		mTouchID = int.MinValue;
		cloneOnDrag = false;
		restriction = Restriction.None;
		// The item must carry a BoxCollider, or GetComponent returns null and this line throws.
		this.GetComponent<BoxCollider>().enabled = true;
		isActive = true;
	}

    public void EnableItem (bool enable, bool changeColor = false) {
        enableDragging = enable;

        // Alpha changes only when changeColor is true: 1.0 when enabled, 0.4 to dim a disabled
        // item.
        if(changeColor == true) {
            if(enable == true) {
                gameObject.GetComponent<UIWidget>().alpha = 1.0f;
            }
            else {
                gameObject.GetComponent<UIWidget>().alpha = 0.4f;
            }
        }
    }

	public void AddGridToBoard (Grid grid) {
		// Without a board nothing happens, so neither UpdateUI nor the drag reset runs.
		if(board == null)
		{
			return;
		}

		grid.transform.parent = board.transform;
		grid.transform.localPosition = Vector3.zero;
		grid.transform.localScale = Vector3.one;
		grid.transform.name = "Grid_" + grid.childName.ToString();

		Debug.Log(grid.childName.ToString());

		UpdateUI();
		grid.RemoveInteraction();
        ResetDraggableItem();
	}

    public void UpdateUI() {
        // The Grid must sit on this item's first child's first child; GetChild throws if either
        // level is missing.
        _gridTransform = this.transform.GetChild(0).GetChild(0);
        _grid = _gridTransform.GetComponent<Grid>();

        // For a NULL child the method stops before CreateChild, but _grid is already updated, so
        // GetGrid still returns it.
        if (_grid.childName == GridChild.NULL) {
            return;
        }

        _grid.CreateChild();
        _grid.gameObject.SetActive(true);
        if (_grid.childName == GridChild.BLOCKING_CELL) {
            Debug.Log("called blocking");
        }
       
        // The item keeps the one UpdateUI it was given on an earlier call.
        newUIUpdate = NGUITools.AddMissingComponent<UpdateUI>(this.gameObject);
        newUIUpdate.UpdateDotUI();
        newUIUpdate.UpdateGrid();
        _grid.gameObject.SetActive(true);
        _grid.RemoveInteraction(); 
    }

	public Grid GetGrid () {
		// Null until UpdateUI has run at least once.
		return _grid;
	}
}
