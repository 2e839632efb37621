// Stand-in for NGUI (UICamera): Notify is the one way input reaches the game (the host and tests call it; there is no
// raycast here). Not the real library.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// The object under the touch; set by the host or a test before a drag ends (UIDragDropItem drops onto it).
	public static GameObject hoveredObject;

	static UICamera()
	{
		Engine.OnReset += () => hoveredObject = null;
	}

	// Sends funcName (e.g. "OnClick", "OnPress" true/false, "OnDragStart", "OnDrag" Vector2 delta, "OnDragEnd") with obj
	// to every component of an active go, its UIEventListener included, as SendMessage does (errors are logged).
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
