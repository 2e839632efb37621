/*
 * Shows a sliding popup that fetches extra puzzles, either by trading with another player through
 * MultiplayerController or, after a timeout, from the local CSV pool. ShowPopUp subscribes to
 * global sign-in, room-connected, data-received and leave-room events, signs in if needed, then
 * FindMatch requests a quick game and starts a 40-second timeout. On connection the timeout stops
 * and local puzzles go out as an A, B..., C message sequence, while the peer's B entries are
 * buffered and saved when its D arrives. Cancel, OK and a leave-room event all close the popup
 * through LeaveRoom; the callback runs and listeners are removed only when the close tween
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System;
using Com.EpixCode.Util.Events;
using System.Collections.Generic;
using EventObject = Com.EpixCode.Util.Events.EpixEvents.EventObject;

public class LobbyPanelController : MonoBehaviour {

	public UILabel lblStatus;
	public GameObject btnCancel;
	public GameObject btnOk;

	/// <summary>
	/// Set by the first cancel or leave-room event and never cleared, so any later tap is ignored
	/// while the popup closes.
	/// </summary>
	private bool closing = false;
	private Action _action;
	private IEnumerator _timeoutRoutine;

	/// <summary>
	/// Puzzle payloads from the peer's B messages, held until its D message; cleared on timeout or
	/// when leaving.
	/// </summary>
	private List<string> _receivedPuzzleList = new List<string> ();

	/// <summary>
	/// Parents the popup under the object named GameUI when no parent is given; cb is called only
	/// when the popup is finally destroyed.
	/// </summary>
	public static GameObject CreateLobby(Action cb, GameObject parentObj = null) {
		if (parentObj == null) {
			parentObj = GameObject.Find("GameUI");
		}
		
		GameObject go = Resources.Load("Prefabs/GUI/LobbyPanel") as GameObject;
		GameObject panel = GameObject.Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
		panel.transform.parent = parentObj.transform;
		panel.transform.localScale = Vector3.one;
		
		LobbyPanelController controller = panel.GetComponent<LobbyPanelController>();
		controller.ShowPopUp(cb);
		return panel;
	}

	void OnApplicationResume () {
		if (!MultiplayerController.Instance.IsAuthenticated ()) {
						// Closes the popup as if cancelled when the player is no longer
						// authenticated at that point.
						OnClickCancel (null);
				}
	}

	public void ShowPopUp (Action cb) {
		_action = cb;
		this.AddGlobalEventListener ("EVENT_CONNECTED", RoomConnectedHandler);
		this.AddGlobalEventListener ("EVENT_SIGN_IN", SignInHandler);
		this.AddGlobalEventListener ("EVENT_DATA_RECEIVED", DataReceivedHandler);
		this.AddGlobalEventListener ("EVENT_LEAVE_ROOM", LeaveRoomHandler);

		// Starts offscreen at y=700 and unhooks the buttons, which Awake had hooked, so they stay
		// inert until the slide-in's oncomplete calls EnableButtons; without this the handlers
		// would be added twice and fire twice.
		ResetPosition ();
		DisableButtons ();
		AnimateShow ("EnableButtons");
		btnCancel.SetActive (true);
		btnOk.SetActive (false);
		if (!MultiplayerController.Instance.IsAuthenticated ()) {
			lblStatus.text = "Signing in...";
			MultiplayerController.Instance.SignInAndStartMPGame ();
		} else {
			FindMatch ();
		}
	}

	void ShowWelcome (string playerName) {
		lblStatus.text = "Welcome " + playerName;
	}

	void ClosePopUp () {
		AnimateClose ("DestroyPopUp");
	}

	void Awake () {
		EnableButtons ();
	}
	
	void OnDestroy () {
		DisableButtons ();
	}
	
	void EnableButtons () {
		UIEventListener.Get (btnCancel).onClick += OnClickCancel;
		// OK is wired to the same handler as Cancel, so either button leaves the room and closes.
		UIEventListener.Get (btnOk).onClick += OnClickCancel;
	}
	
	void DisableButtons () {
		UIEventListener.Get (btnCancel).onClick -= OnClickCancel;
		UIEventListener.Get (btnOk).onClick -= OnClickCancel;
	}
	
	void DestroyPopUp () {
		// The caller's callback runs before the global listeners are removed and the object is
		// destroyed.
		_action ();
		RemoveGlobalListeners ();
		Destroy (gameObject);
	}
	
	void ResetPosition () {
		gameObject.transform.localPosition = new Vector3 (0, 700, 0);
	}

	void FindMatch () {
		lblStatus.text = "Fetching more puzzle...";
		MultiplayerController.Instance.CreateQuickGame ();
		// Keeping the enumerator lets StopTimeout stop this exact coroutine instance.
		_timeoutRoutine = Timeout ();
		StartCoroutine (_timeoutRoutine);
	}

	void StopTimeout () {
		if (_timeoutRoutine != null) {
			StopCoroutine (_timeoutRoutine);
		}
	}
	
	/// <summary>
	/// After 40.3 seconds with no connection, leaves any game and falls back to local puzzles: for
	/// example, with 10 saved and 15 available in the CSV it starts GetMorePuzzle, while with 15 of
	/// 15 it shows the network error and swaps Cancel for OK.
	/// </summary>
	IEnumerator Timeout () {
		yield return new WaitForSeconds(40f);
		yield return new WaitForSeconds (0.3f);
		if (MultiplayerController.Instance.IsAuthenticated ()) {
			MultiplayerController.Instance.LeaveGame ();
		}
		_receivedPuzzleList.Clear ();
		if (SavedDataManager.MorePuzzleSaved () < CsvManager.instance.MorePuzzleCount ()) {
			lblStatus.text = "Fetching more puzzle...";
			StartCoroutine ("GetMorePuzzle");
		} else {
			lblStatus.text = "Unable to connect to network. Please try again.";
			btnCancel.SetActive (false);
			btnOk.SetActive (true);
		}
	}

	IEnumerator GetMorePuzzle () {
		yield return new WaitForSeconds(1.5f);
		lblStatus.text = "Done!\n\n New puzzles are available.";
		btnCancel.SetActive (false);
		btnOk.SetActive (true);
		// Each saved puzzle raises this counter by one, which Timeout later compares with
		// MorePuzzleCount.
		int count = SavedDataManager.MorePuzzleSaved ();
		foreach (string puzzle in CsvManager.instance.GetMorePuzzle(count, 5)) {
			SavedDataManager.SaveReceivedPuzzleData(puzzle);
			SavedDataManager.UpdateMorePuzzleSaved(1);
		}
		this.DispatchGlobalEvent ("EVENT_RANDOM_UPDATE");
	}

	/// <summary>
	/// Stops both the timeout and the CSV fallback so neither can write the status label after the
	/// popup starts closing.
	/// </summary>
	void LeaveRoom () {
		StopTimeout ();
		StopCoroutine ("GetMorePuzzle");
		if (MultiplayerController.Instance.IsAuthenticated ()) {
			MultiplayerController.Instance.LeaveGame ();
		}
		_receivedPuzzleList.Clear ();
		ClosePopUp ();
	}

	void AnimateShow (string onComplete) {
		iTween.MoveTo (gameObject, iTween.Hash("position", new Vector3(0, 40, 0), "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", onComplete));
	}
	
	void AnimateClose (string onComplete) {
		iTween.MoveTo (gameObject, iTween.Hash("position", new Vector3(0, 800, 0), "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "oncomplete", onComplete));
	}

	void OnClickCancel (GameObject go) {
		if (closing) {
			return;
		}
		static_audiomanager.getInstance.PlayBtnSound();
		closing = true;
		LeaveRoom ();
	}

	void SignInHandler (EventObject eventObject) {
		// Params[0] carries the sign-in result; on failure nothing is started, so the popup stays
		// on "Signing in..." until cancelled.
		bool authenticated = (bool)eventObject.Params [0];
		if (authenticated) {
			FindMatch ();
		}
	}

	void RoomConnectedHandler (EventObject eventObject) {
		StopTimeout ();
		StopCoroutine ("GetMorePuzzle");
		List<string> puzzleList = SavedDataManager.GetRandomPuzzle (10);
		// The loop runs Count + 2 times: with 3 puzzles, i=0 sends 'A', i=1..3 send 'B' with
		// puzzleList[0..2], and i=4 sends 'C'.
		for (int i = 0; i < puzzleList.Count + 2; i ++) {
				if (i == 0) {
					lblStatus.text = "Fetching more puzzle...";
					// Each send is deferred one frame through SendData.
					StartCoroutine(SendData((byte)'A'));
				} else if (i == puzzleList.Count+1) {
					StartCoroutine(SendData((byte)'C'));
				} else {
					byte[] outgoingData = MultiplayerController.GetBytes (puzzleList [i - 1]);
					StartCoroutine (SendData ((byte)'B', outgoingData));
			}
			}
		}

	void DataReceivedHandler (EventObject eventObject) {
		// Protocol: 'A' is ignored, 'B' entries are buffered, 'C' is answered with 'D', and a 'D'
		// means the exchange is done, so the buffered puzzles are saved.
		char type = (char)eventObject.Params [0];
		if (type == 'A') {
		} else if (type == 'B') {
			string receivedEntry = (string)eventObject.Params [1];
			_receivedPuzzleList.Add(receivedEntry);
		} else if (type == 'C') {
			StartCoroutine ( SendData((byte)'D'));
		} else if (type == 'D') {
			lblStatus.text = "Done!\n\n New puzzles are available.";
			foreach (string payload in _receivedPuzzleList) {
				SavedDataManager.SaveReceivedPuzzleData(payload);
			}
			this.DispatchGlobalEvent ("EVENT_RANDOM_UPDATE");
			btnCancel.SetActive (false);
			btnOk.SetActive (true);
		}
		
	}

	void LeaveRoomHandler (EventObject eventObject) {
		// Marks the popup as closing so a later button tap doesn't call LeaveRoom a second time.
		closing = true;

		LeaveRoom ();
	}

	void RemoveGlobalListeners () {
		this.RemoveGlobalEventListener ("EVENT_CONNECTED", RoomConnectedHandler);
		this.RemoveGlobalEventListener ("EVENT_SIGN_IN", SignInHandler);
		this.RemoveGlobalEventListener ("EVENT_DATA_RECEIVED", DataReceivedHandler);
		this.RemoveGlobalEventListener ("EVENT_LEAVE_ROOM", LeaveRoomHandler);
	}

	/// <summary>
	/// Waits one frame before sending; data stays null for the A, C and D messages.
	/// </summary>
	IEnumerator SendData(byte messageType, byte[] data = null) {
		yield return null;
		MultiplayerController.Instance.SendUpdate (true, messageType, data);
	}
}
