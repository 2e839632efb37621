using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's state machine: a stack of states living under the UI root. Only the top state is
/// active and gets OnUpdate each frame; the ones beneath wait, deactivated, until it is popped.
/// </summary>
public class Game : MonoSingleton<Game> {

	public GameObject gameUiRoot;

	private List<BasicGameState> _states = new List<BasicGameState>();

	void Start() {
		PushState(GameStateType.MAIN_MENU);
	}

	void Update() {
		if (_states.Count > 0) {
			_states[_states.Count - 1].OnUpdate();
		}
	}

	#region State stack
	public void PushState(GameStateType type, bool fade = false) {
		if (_states.Count > 0) {
			SetActive(_states[_states.Count - 1], false);
		}
		StartState(type, fade);
	}

	public void PopState() {
		EndState();
		// The state beneath comes back as it was left; its OnEnable runs again.
		if (_states.Count > 0) {
			SetActive(_states[_states.Count - 1], true);
		}
	}

	public void ChangeState(GameStateType type, bool fade = false) {
		EndState();
		StartState(type, fade);
	}
	#endregion

	#region Private methods
	private void StartState(GameStateType type, bool fade) {
		GameObject stateObject = new GameObject(type.ToString());
		stateObject.transform.parent = gameUiRoot.transform;
		BasicGameState state = stateObject.AddComponent(StateClass(type)) as BasicGameState;
		state.stateManager = this;
		_states.Add(state);
		state.OnStart();

		if (fade) {
			GameManager.instance.FadeOut();
		}
	}

	private void EndState() {
		if (_states.Count == 0) {
			return;
		}
		BasicGameState state = _states[_states.Count - 1];
		_states.RemoveAt(_states.Count - 1);
		state.OnEnd();
		if (state.view != null) {
			Destroy(state.view.gameObject);
		}
		Destroy(state.gameObject);
	}

	private void SetActive(BasicGameState state, bool active) {
		state.gameObject.SetActive(active);
		if (state.view != null) {
			state.view.gameObject.SetActive(active);
		}
	}

	private static Type StateClass(GameStateType type) {
		switch (type) {
		case GameStateType.IN_GAME:
			return typeof(InGameState);
		case GameStateType.RIDDLE:
			return typeof(RiddleState);
		case GameStateType.YOUR_PUZZLE:
			return typeof(YourPuzzleState);
		case GameStateType.CREATE_PUZZLE_TABLE:
			return typeof(CreatePuzzleTableState);
		case GameStateType.CREATE_PUZZLE:
			return typeof(CreatePuzzleState);
		case GameStateType.PUZZLE_PREVIEW:
			return typeof(PuzzlePreviewState);
		case GameStateType.MY_PUZZLE_INGAME:
			return typeof(MyPuzzleInGameState);
		case GameStateType.GAME_OVER:
			return typeof(GameOverState);
		default:
			// MAIN_MENU and STAGES are both the stage select screen.
			return typeof(StageSelectState);
		}
	}
	#endregion
}
