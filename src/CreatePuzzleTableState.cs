/*
 * Runs the screen where a grid size is picked for a new puzzle. It creates the table view, listens
 * for its back and create clicks, and on a create click stores the chosen row and column in
 * CreatePuzzleManager before changing to the puzzle creation state.
 */
using UnityEngine;

public class CreatePuzzleTableState : BasicGameState {

	private CreatePuzzleTableView _myView;

	public CreatePuzzleTableState() {
	}

	#region Event Handler
	
	public override void OnStart () {
		view = CreatePuzzleTableView.Create();
		_myView = view as CreatePuzzleTableView;
		// OnEnd removes these same subscriptions, so the handlers are attached only between start
		// and end.
		AddGUIListeners();
		
		base.OnStart();
	}

	public override void OnEnd() {
		RemoveGUIListeners();
		base.OnEnd();
	}
	#endregion

	#region Private methods

	private void AddGUIListeners() {
		_myView.onClickBack += OnClickBack;
		_myView.onClickCreate += OnClickCreate;
	}

	private void RemoveGUIListeners() {
		_myView.onClickBack -= OnClickBack;
		_myView.onClickCreate -= OnClickCreate;
	}

	#endregion

	#region Handle Events From View

	private void OnClickBack(GameObject go) {
		MonoSingleton<Game>.instance.ChangeState (GameStateType.YOUR_PUZZLE, false);
	}

	private void OnClickCreate(GameObject go) {
		// The clicked button's name holds the size as row x column. For example, "5x7" splits into
		// "5" and "7", giving row 5 and column 7. int.Parse throws if a part is not a number.
		string[] split = go.name.Split(new char[] {'x'});
		if (split.Length > 0) {
			CreatePuzzleManager.instance.selectedRow = int.Parse(split [0]);
			CreatePuzzleManager.instance.selectedColumn = int.Parse(split [1]);
		}

		MonoSingleton<Game>.instance.ChangeState (GameStateType.CREATE_PUZZLE, true);
	}
	#endregion
}
