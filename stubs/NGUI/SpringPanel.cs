// Stand-in for NGUI (SpringPanel): while enabled, eases its panel's object toward `target` (local position) and moves the
// panel's clip offset the opposite way, then disables itself on arrival. Not the real library; only what the game uses.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * Mathf.Clamp01(strength * Time.deltaTime);
		if (Vector3.Distance(after, target) < 0.1f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
	}
}
