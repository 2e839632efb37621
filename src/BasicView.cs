using UnityEngine;

/// <summary>
/// A screen: a panel prefab under the UI root whose children the state's code reaches by path.
/// </summary>
public class BasicView : MonoBehaviour {

	private const float SHOW_TIME = 0.3f;

	public static T Create<T>(string path) where T : BasicView {
		GameObject panel = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
		panel.transform.parent = MonoSingleton<Game>.instance.gameUiRoot.transform;
		panel.transform.localPosition = Vector3.zero;
		panel.transform.localScale = Vector3.one;
		return panel.GetComponent<T>();
	}

	public GameObject GetChild(string path) {
		Transform child = transform.Find(path);
		return child != null ? child.gameObject : null;
	}

	public void Show(bool show, bool animate) {
		if (show) {
			gameObject.SetActive(true);
		}
		TweenAlpha.Begin(gameObject, animate ? SHOW_TIME : 0f, show ? 1f : 0f);
	}
}
