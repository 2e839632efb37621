// Stand-in for NGUI (UIButton): only looked up by the game (GetComponent<UIButton>), no member is used. Not the real library.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
