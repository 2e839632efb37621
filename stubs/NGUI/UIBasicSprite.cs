// Stand-in for NGUI (UIBasicSprite): the sprite base with its flip setting. Not the real library; only the members this game calls.
public abstract class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally }

	public Flip flip = Flip.Nothing;
}
