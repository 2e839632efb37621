// Stand-in for NGUI (UIWidget): colour, alpha, depth and size of a UI element; nothing is drawn. Not the real library; only the members this game calls.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public Color color = Color.white;
	public int depth;
	public float aspectRatio = 1f;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected AspectRatioSource mKeepAspectRatio = AspectRatioSource.Free;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Setting a source other than Free keeps the current width:height ratio from then on.
	public AspectRatioSource keepAspectRatio
	{
		get { return mKeepAspectRatio; }
		set
		{
			mKeepAspectRatio = value;
			if (value != AspectRatioSource.Free && mHeight != 0) aspectRatio = (float)mWidth / mHeight;
		}
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = value;
			if (mKeepAspectRatio == AspectRatioSource.BasedOnWidth && aspectRatio != 0f) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			mHeight = value;
			if (mKeepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
		}
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
		if (mKeepAspectRatio != AspectRatioSource.Free && h != 0) aspectRatio = (float)w / h;
	}

	// The real one sizes the widget to its art; there is no art here, so the size stays.
	public virtual void MakePixelPerfect()
	{
	}
}
