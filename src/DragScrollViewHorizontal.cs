using UnityEngine;

/// <summary>
/// Drags a scroll view along x only, when the drag runs more across than up or down; tells the
/// listeners while it drags and when it is let go.
/// </summary>
public class DragScrollViewHorizontal : MonoBehaviour {

	public UIScrollView scrollView;
	public bool DraggingHorizontal;

	#region NGUI messages
	void OnDrag(Vector2 delta) {
		// Messages reach a disabled behaviour too, as in Unity; a disabled one does not drag.
		if (!enabled || Mathf.Abs(delta.x) < Mathf.Abs(delta.y)) {
			return;
		}
		DraggingHorizontal = true;
		this.DispatchGlobalEvent("DRAGGING_HORIZONTAL");
		scrollView.MoveRelative(new Vector3(delta.x, 0f, 0f));
	}

	void OnPress(bool pressed) {
		if (!pressed && DraggingHorizontal) {
			DraggingHorizontal = false;
			this.DispatchGlobalEvent("DRAG_HORIZONTAL_FINISHED");
		}
	}
	#endregion
}
