// Stand-in for NGUI (UIRect): the common base of widgets and panels. Not the real library; only what the game and TweenAlpha use.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}
