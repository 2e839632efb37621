using UnityEngine;

/// <summary>
/// A state of the game: Game starts it with OnStart, calls OnUpdate each frame while it is on top and
/// OnEnd before destroying it.
/// </summary>
public class BasicGameState : MonoBehaviour {

	public BasicView view;
	public Game stateManager;

	public virtual void OnStart() {
	}

	public virtual void OnUpdate() {
	}

	public virtual void OnEnd() {
	}
}
