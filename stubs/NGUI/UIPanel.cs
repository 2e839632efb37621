// Stand-in for NGUI (UIPanel): a clipped area with its own alpha and clip offset; nothing is drawn. Not the real library; only the members this game calls.
using UnityEngine;

public class UIPanel : UIRect
{
	public Vector2 clipOffset;
	[SerializeField] protected float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}
}
