// Stand-in for NGUI (UISprite): a sprite is only its name here (no atlas, nothing drawn). Not the real library; only the members this game calls.
public class UISprite : UIBasicSprite
{
	public string spriteName;
}
