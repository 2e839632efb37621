using UnityEngine;

/// <summary>
/// Drags a scroll view along y only, when the drag runs more up or down than across.
/// </summary>
public class DragScrollViewVertical : MonoBehaviour {

	public UIScrollView scrollView;
	public bool DraggingVertical;

	#region NGUI messages
	void OnDrag(Vector2 delta) {
		// Messages reach a disabled behaviour too, as in Unity; a disabled one does not drag.
		if (!enabled || Mathf.Abs(delta.y) <= Mathf.Abs(delta.x)) {
			return;
		}
		DraggingVertical = true;
		scrollView.MoveRelative(new Vector3(0f, delta.y, 0f));
	}

	void OnPress(bool pressed) {
		if (!pressed) {
			DraggingVertical = false;
		}
	}
	#endregion
}
