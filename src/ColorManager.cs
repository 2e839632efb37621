/*
 * Holds the colors set in the inspector and maps grid item kinds and dot counts to them, for
 * sprites and clue colors. Awake stores the component in the static instance field, which callers
 * read. GetClueColor hands BLOCK and DOT kinds to GetDotColor, and the other kinds read the single
 * color fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorManager : MonoBehaviour
{
	public static ColorManager instance = null;

	public Color partnerOppColor;
	public Color partnerSameColor;
	public Color firstBlockColor;
	public Color obstacleColor;
	public Color BlockColorBackgroud;
	public Color arrowBG;
	public Color availableCellColor;
	public Color blockingCell;
	public Color designated;
	
	public List<Color> dotColor = new List<Color>();

	public List<Color> dotLightColor = new List<Color>();

	public List<Color> storyBgColor = new List<Color>();

	void Awake(){instance = this;}
		
	void Start ()
	{
	}

	/// <summary>
	/// Scales red, green and blue by value and leaves alpha as it is. For example, (0.8, 0.4, 0.2,
	/// 1) with 0.5 gives (0.4, 0.2, 0.1, 1). Color is a struct, so the caller's variable is not
	/// changed.
	/// </summary>
	public Color AdjustColor(Color color,float value)
	{
		color.r = color.r * value;
		color.g = color.g * value;
		color.b = color.b * value;
		return color;
	}

	/// <summary>
	/// Only obstacle and the two partner kinds are recolored; a sprite of any other kind keeps its
	/// current color.
	/// </summary>
	public void ResetSpriteColor(UISprite sprite,GridChild childName)
	{
		switch (childName)
		{
			case GridChild.OBSTACLE:
				sprite.color = obstacleColor;
				break;
			case GridChild.PARTNER_OPP:
				sprite.color = partnerOppColor;
				break;
			case GridChild.PARTNER_SAME:
				sprite.color = partnerSameColor;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Uses a fixed index into dotLightColor for each kind, so that list needs at least ten entries
	/// before a PARTNER_SAME sprite is reset. Other kinds are left unchanged.
	/// </summary>
	public void ResetPressedColor(UISprite sprite,GridChild childName)
	{
		switch (childName)
		{
			case GridChild.OBSTACLE:
				sprite.color = dotLightColor[6];
				break;
			case GridChild.PARTNER_OPP:
				sprite.color = dotLightColor[8];
				break;
			case GridChild.PARTNER_SAME:
				sprite.color = dotLightColor[9];
				break;
			case GridChild.FIRST_BLOCK:
				sprite.color = dotLightColor[7];
				break;
			case GridChild.DESIGNATED:
				sprite.color = dotLightColor[5];
				break;
			default:
				break;
		}
	}

	public Color GetClueColor(GridChild type,int dotCount)
	{
		Color color = new Color();
		switch (type)
		{
			case GridChild.FIRST_BLOCK:
				color = firstBlockColor;
				break;
			case GridChild.PARTNER_OPP:
				color = partnerOppColor;
				break;
			case GridChild.PARTNER_SAME:
				color = partnerSameColor;
				break;
			case GridChild.DESIGNATED:
				color = designated;
				break;
			case GridChild.BLOCK:
				color = GetDotColor(dotCount);
				break;
			case GridChild.DOT:
				color = GetDotColor(dotCount);
				break;
			case GridChild.OBSTACLE:
				color = obstacleColor;
				break;
			default:
				break;
		}
		return color;
	}

	/// <summary>
	/// Dot counts 1 to 5 map to storyBgColor[count - 1], so 3 gives storyBgColor[2]. Any other
	/// count returns new Color(), which has every component at zero.
	/// </summary>
	public Color GetDotColor(int dotCount)
	{
		Color color = new Color();
		switch (dotCount)
		{
			case 1:
				color = storyBgColor[0];
				break;
			case 2:
				color = storyBgColor[1];
				break;
			case 3:
				color = storyBgColor[2];
				break;
			case 4:
				color = storyBgColor[3];
				break;
			case 5:
				color = storyBgColor[4];
				break;
			default:
				break;
		}
		return color;
	}
}
