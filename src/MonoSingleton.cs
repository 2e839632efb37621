using UnityEngine;

/// <summary>
/// A behaviour of which the scene holds one, reached through the static instance set on Awake.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {

	public static T instance;

	protected virtual void Awake() {
		instance = this as T;
	}
}
