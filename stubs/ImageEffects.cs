// Stand-in for Unity Standard Assets' image effects (UnityStandardAssets.ImageEffects): the blur is a camera effect,
// here a behaviour that only keeps `enabled`; nothing is drawn. Not the real package.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
	}
}
