/*
 * Drives one puzzle thumbnail button. A click plays the button sound and sends a global
 * "PUZZLE_SELECTED" event with the row count and puzzle number stored by InitializeItem. The
 * handler is attached in Awake and detached in OnDestroy. Every frame, Update lets only one drag
 * direction stay enabled while that direction is being dragged.
 */
using UnityEngine;

public class PuzzleThumbnailItemController : MonoBehaviour {

	public DragScrollViewHorizontal horizontalDragControl;
	public DragScrollViewVertical verticalDragControl;
	public UILabel label;
	public GameObject buttonObj;

	int _rowCount;
	int _puzzleNumber;

	void Awake()
	{
		EnableButtons();
	}

	void OnDestroy() 
	{
		DisableButtons();
    }

	void EnableButtons() {
		 UIEventListener.Get(buttonObj).onClick += OnClickButton;
	}

	void DisableButtons()
    {
        UIEventListener.Get(buttonObj).onClick -= OnClickButton;
	}

    private void OnClickButton(GameObject go) {
		static_audiomanager.getInstance.PlayBtnSound();
		// Both values are zero if InitializeItem was never called.
		this.DispatchGlobalEvent("PUZZLE_SELECTED", _rowCount, _puzzleNumber);
	}

	public void InitializeItem(int rowCount, int puzzleNumber, UIScrollView hScrollView, UIScrollView vScrollView) {
		_rowCount = rowCount;
		_puzzleNumber = puzzleNumber;
		label.text = puzzleNumber.ToString();
		horizontalDragControl.scrollView = hScrollView;
		verticalDragControl.scrollView = vScrollView;
	}

	void Update()
	{
		// When both directions report dragging, no branch matches and the enabled states stay as
		// they were last frame.
		if(horizontalDragControl.DraggingHorizontal && !verticalDragControl.DraggingVertical)
		{
			verticalDragControl.enabled = false;
			horizontalDragControl.enabled = true;
		}
		else if(!horizontalDragControl.DraggingHorizontal && verticalDragControl.DraggingVertical)
		{
			horizontalDragControl.enabled = false;
			verticalDragControl.enabled = true;
		}

		else if(!horizontalDragControl.DraggingHorizontal && !verticalDragControl.DraggingVertical)
		{
			verticalDragControl.enabled = true;
			horizontalDragControl.enabled = true;
		}
	}
}
