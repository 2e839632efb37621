// Stand-in for NGUI (TweenAlpha): sets the alpha of the widget or panel on its object once `duration` has passed
// (at once when 0). Not the real library; only Begin is used by the game.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
	public float to = 1f;
	public float duration;
	float elapsed;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>();
		if (tween == null) tween = go.AddComponent<TweenAlpha>();
		tween.to = alpha;
		tween.duration = duration;
		tween.elapsed = 0f;
		if (duration <= 0f)
		{
			tween.Finish();
		}
		else
		{
			tween.enabled = true;
		}
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= duration) Finish();
	}

	void Finish()
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = to;
		enabled = false;
	}
}
