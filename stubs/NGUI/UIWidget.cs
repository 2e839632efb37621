// Stand-in for NGUI (UIWidget): colour, alpha, depth and size of a UI element; nothing is drawn. Not the real library; only the members this game calls.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum AspectRatioSource { Free, BasedOnWidth }

	public Color color = Color.white;
	public int depth;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected AspectRatioSource mKeepAspectRatio = AspectRatioSource.Free;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public AspectRatioSource keepAspectRatio
	{
		get { return mKeepAspectRatio; }
		set
		{
			mKeepAspectRatio = value;
		}
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = value;
		}
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = w;
	}

	// The real one sizes the widget to its art; there is no art here, so the size stays.
	public virtual void MakePixelPerfect()
	{
	}
}
