// Stand-in for NGUI (UILabel): a text widget that keeps its text and font settings; nothing is drawn. Not the real library; only the members this game calls.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None }

	public string text = "";
	public Font trueTypeFont;
	public int fontSize = 16;
	public Effect effectStyle = Effect.None;
}
