using UnityEngine;

/// <summary>
/// The in-game bottom panel: its overlay dims it while the board has the player's attention; the
/// notes' window and the suspects show only when a step of the case needs them.
/// </summary>
public class BottomPanelController : MonoBehaviour {

	public static BottomPanelController instance;

	public bool onEndScreen;
	public GameObject overlay;
	public GameObject notesWindow;
	public GameObject suspects;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// panel lights the panel (its overlay off), notes opens the notes' window, suspects shows the
	/// suspects; each false hides its part.
	/// </summary>
	public void ShowPanel(bool panel, bool notes, bool suspects) {
		overlay.SetActive(!panel);
		notesWindow.SetActive(notes);
		this.suspects.SetActive(suspects);
	}
}
