/*
 * Loads the size-selection panel prefab and turns clicks on its back button, and on each button
 * under the grid, into the public onClickBack and onClickCreate delegates, passing the clicked
 * object along.
 */
using UnityEngine;

public class CreatePuzzleTableView : BasicView {
	private const string CREATE_PUZZLE_TABLE_PANEL = "Prefabs/GUI/CreatePuzzleTablePanel";

	private const string BTN_BACK = "TopLeftAnchor/BtnBack";
	private const string UI_GRID = "CenterAnchor/ScrollViewPanel/ScrollView/UIGrid";
	#region Public Delegate

	public UIEventListener.VoidDelegate onClickBack;
	public UIEventListener.VoidDelegate onClickCreate;
	#endregion

	public static CreatePuzzleTableView Create() {
		return BasicView.Create<CreatePuzzleTableView>(CREATE_PUZZLE_TABLE_PANEL);
	}

	private void Awake() {
		UIEventListener.Get (GetChild (BTN_BACK)).onClick += OnClickBack;
		// Every direct child of the grid gets the same create handler, and listeners tell them
		// apart by the object's name.
		for (int i = 0; i < GetChild (UI_GRID).transform.childCount; i++) {
			GameObject child = GetChild (UI_GRID).transform.GetChild (i).gameObject;
			UIEventListener.Get (child).onClick += OnClickCreate;
		}
	}

	private void Start() {
		for (int i = 0; i < GetChild (UI_GRID).transform.childCount; i++) {
			GameObject child = GetChild (UI_GRID).transform.GetChild (i).gameObject;
			Vector3 localPos = child.transform.localPosition;
			// Stacks children downward 170 units apart in child order: index 0 sits at y 0 and
			// index 2 at y -340, while x and z are kept.
			localPos.y = i * -170f;
			child.transform.localPosition = localPos;
		}
	}

	#region Private methods

	private void OnClickBack(GameObject go) {
		// When no listener is attached, the click is dropped.
		if (onClickBack != null) {
			onClickBack (go);
		}
	}

	private void OnClickCreate(GameObject go) {
		if (onClickCreate != null) {
			onClickCreate (go);
		}
	}
	#endregion
}
