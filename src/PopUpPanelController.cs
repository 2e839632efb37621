/*
 * A popup built from a prefab under GameUI that asks a question chosen by PopUpType and shows
 * either Yes/No or a single OK button according to ButtonType. It slides in from y=700 to y=40 and
 * responds to taps only after the slide-in completes. A tap starts the slide-out to y=800, passes
 * true for Yes or OK and false for No to the callback, and unhooks the buttons; the object
 * destroys itself when the slide-out ends. Tweens ignore time scale, so the popup works while the
 * game is paused.
 */
using UnityEngine;
using System;

public class PopUpPanelController : MonoBehaviour {
	
	public GameObject btnYes;
	public GameObject btnNo;
	public GameObject btnOk;
	public UILabel label;

	private Action<bool> _action;
	private PopUpType _popupType;
	private ButtonType _buttonType;
	
	/// <summary>
	/// Without a ButtonType argument the popup shows Yes and No.
	/// </summary>
	public static GameObject CreatePopUp(Action<bool> cb, 
	                                     PopUpType popupType, ButtonType buttonType = ButtonType.ButtonType_Options,
	                                     GameObject parentObj = null) {
		if (parentObj == null) {
			parentObj = GameObject.Find("GameUI");
		}
		
		GameObject go = Resources.Load("Prefabs/GUI/PopUpPanel") as GameObject;
		GameObject popUp = GameObject.Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
		popUp.transform.parent = parentObj.transform;
		popUp.transform.localScale = Vector3.one;
		
		PopUpPanelController popUpPanelController = popUp.GetComponent<PopUpPanelController>();
		popUpPanelController.Initialize(cb, popupType, buttonType);
		popUpPanelController.ShowPopUp ();
		return popUp;
	}
	
	/// <summary>
	/// Hooks all three buttons; ShowPopUp unhooks them again, so each handler is added once, by the
	/// slide-in's oncomplete, and can't fire twice.
	/// </summary>
	void Awake () {
		EnableButtons ();
	}
	
	void OnDestroy () {
		// Leaves no handler on the button listeners after the popup is gone.
		DisableButtons ();
	}
	
	public void ShowPopUp () {
		ResetPosition ();
		DisableButtons ();
		AnimateShow ("EnableButtons");
	}
	
	void ClosePopUp (bool result) {
		// The close tween is started first, but the callback still runs in this same call, while
		// the popup is fully on screen.
		AnimateClose ("DestroyPopUp");
		_action (result);
	}
	
	void EnableButtons () {
		UIEventListener.Get (btnYes).onClick += OnClickYes;
		UIEventListener.Get (btnNo).onClick += OnClickNo;
		UIEventListener.Get (btnOk).onClick += OnClickOk;
	}
	
	void DisableButtons () {
		UIEventListener.Get (btnYes).onClick -= OnClickYes;
		UIEventListener.Get (btnNo).onClick -= OnClickNo;
		UIEventListener.Get (btnOk).onClick -= OnClickOk;
	}

	void DestroyPopUp () {
		Destroy (gameObject);
	}
	
	void ResetPosition () {
		gameObject.transform.localPosition = new Vector3 (0, 700, 0);
	}
	
	void AnimateShow (string onComplete) {
		iTween.MoveTo (gameObject, iTween.Hash("position", new Vector3(0, 40, 0), "islocal", true, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack, "oncomplete", onComplete));
	}
	
	void AnimateClose (string onComplete) {
		iTween.MoveTo (gameObject, iTween.Hash("position", new Vector3(0, 800, 0), "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "oncomplete", onComplete, "ignoretimescale", true));
	}
	
	public void Initialize (Action<bool> cb, PopUpType popupType, ButtonType buttonType) {
		
		_action = cb;
		_popupType = popupType;
		_buttonType = buttonType;
		
		// Both read the fields set just above, so they must run after the assignments.
		SetLabel ();
		SetButton ();
	}
	
	void SetLabel () {
		// A PopUpType with no case here leaves the prefab's label text unchanged.
		switch (_popupType) {
		case PopUpType.Type_Ads:
			label.text = "Watch Ads?";
			break;
		case PopUpType.Type_Moves:
			label.text = "Get More Moves?";
			break;
		case PopUpType.Type_Retry:
			label.text = "No More Moves? Retry?";
			break;
		case PopUpType.Type_SavePuzzle:
			label.text = "Puzzle Solved!\n\nDo you want to save your Puzzle?";
			break;
		case PopUpType.Type_DeletePuzzle:
			label.text = "Are you sure you want to delete your Puzzle?";
			break;
		case PopUpType.Type_NoConnection:
			label.text = "CONNECTION ERROR. \n\n Please Try Again In A Moment.";
			break;
		case PopUpType.Type_Delete_Data:
			label.text = "Are you sure you want to delete all data?";
			break;
		case PopUpType.Type_Error_Teleport:
			label.text = "Carriage works with pair.";
			break;
		case PopUpType.Type_Error_Partner_Opp:
			label.text = "Scale works with pair.";
			break;
		case PopUpType.Type_Error_Partner_Same:
			label.text = "Handcuff works with pair.";
			break;
		case PopUpType.Type_Error_Null:
			label.text = "No puzzle to save.";
			break;
		case PopUpType.Type_MainMenu:
			label.text = "Are you sure you want to go back to Menu?";
			break;
		case PopUpType.Type_Puzzle_Unsaved:
			label.text = "Are you sure you want exit?";
			break;
		case PopUpType.Type_Error_Puzzle_Exist:
			label.text = "This puzzle already exist!";
			break;
		case PopUpType.Type_Trial:
			label.text = "Accuse this person?";
			break;
		}
	}
	
	void SetButton () {
		// A ButtonType other than these two leaves the buttons as the prefab has them.
		if (_buttonType == ButtonType.ButtonType_Options) {
			btnNo.SetActive (true);
			btnYes.SetActive (true);
			btnOk.SetActive (false);
		} else if (_buttonType == ButtonType.ButtonType_Ok) {
			btnNo.SetActive (false);
			btnYes.SetActive (false);
			btnOk.SetActive (true);
		}
	}
	
	void OnClickYes (GameObject go) {
		ClosePopUp (true);
		static_audiomanager.getInstance.PlayBtnSound();
		// Unhooking after the callback stops taps during the slide-out from running the callback
		// again.
		DisableButtons();
	}
	
	void OnClickNo (GameObject go) {
		ClosePopUp (false);
		static_audiomanager.getInstance.PlayBtnSound();
		DisableButtons ();
	}
	
	void OnClickOk (GameObject go) {
		ClosePopUp (true);
		static_audiomanager.getInstance.PlayBtnSound();
		DisableButtons();
	}
	
}
