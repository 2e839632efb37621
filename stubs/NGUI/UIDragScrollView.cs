// Stand-in for NGUI (UIDragScrollView): a drag on this object scrolls its scroll view along the view's axis. Not the real library.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnDrag(Vector2 delta)
	{
		if (!enabled || scrollView == null) return;
		float x = scrollView.movement == UIScrollView.Movement.Vertical ? 0f : delta.x;
		float y = scrollView.movement == UIScrollView.Movement.Horizontal ? 0f : delta.y;
		scrollView.MoveRelative(new Vector3(x, y, 0f));
	}
}
