// Stand-in for NGUI (UIDragDropItem): turns the drag messages on its object into OnDragDropStart / OnDragDropMove(delta) /
// OnDragDropRelease(UICamera.hoveredObject), moving the item by the drag. Not the real library; only the members this
// game's PuzzleDragDropItem uses.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None }

	public Restriction restriction = Restriction.None;
	// With cloneOnDrag a copy is made beside the item when the drag starts, and the copy is what moves and is released.
	public bool cloneOnDrag = false;
	// This project's copy of NGUI had this switch: false ignores drags.
	public bool enableDragging = true;

	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected UIButton mButton;
	protected UIDragScrollView mDragScrollView;
	protected int mTouchID = int.MinValue;

	UIDragDropItem mDragged;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	void OnDragStart()
	{
		if (!enabled || !enableDragging || mDragged != null) return;
		if (mTrans == null) Start();
		UIDragDropItem item = this;
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(mTrans.parent != null ? mTrans.parent.gameObject : null, gameObject);
			clone.transform.localPosition = mTrans.localPosition;
			clone.transform.localRotation = mTrans.localRotation;
			clone.transform.localScale = mTrans.localScale;
			item = clone.GetComponent<UIDragDropItem>();
			item.Start();
		}
		mDragged = item;
		item.mTouchID = 0;
		item.OnDragDropStart();
	}

	void OnDrag(Vector2 delta)
	{
		if (mDragged == null) return;
		mDragged.OnDragDropMove(new Vector3(delta.x, delta.y, 0f));
	}

	void OnDragEnd()
	{
		if (mDragged == null) return;
		UIDragDropItem item = mDragged;
		mDragged = null;
		item.OnDragDropRelease(UICamera.hoveredObject);
	}

	// While dragged the item takes no hits (collider off) and does not scroll its list.
	protected virtual void OnDragDropStart()
	{
		mParent = mTrans.parent;
		if (mCollider != null) mCollider.enabled = false;
		if (mDragScrollView != null) mDragScrollView.enabled = false;
	}

	protected virtual void OnDragDropMove(Vector3 delta)
	{
		mTrans.localPosition = mTrans.localPosition + delta;
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mTouchID = int.MinValue;
		if (mCollider != null) mCollider.enabled = true;
		if (mDragScrollView != null) mDragScrollView.enabled = true;
	}
}
