/*
 * A single-button popup built from a prefab under GameUI, showing either a given message or a
 * completion text derived from a game mode and mode type. It slides in from y=700 to y=40, hooks
 * its OK button only when that slide ends, and on OK passes true to the callback before sliding
 * out to y=800 and destroying itself. Both tweens ignore time scale, so they run even while the
 * game is paused.
 */
using UnityEngine;
using System;

public class OKPopPanelController : MonoBehaviour {

	public UILabel lblDesc;
	public GameObject btnOk;

	private Action<bool> _action;

	/// <summary>
	/// The mode and modeType select the title shown in the "finished all 25 stages" text, via
	/// Initialize.
	/// </summary>
	public static GameObject CreatePopUp(GameMode mode, int modeType,  Action<bool> cb, GameObject parentObj = null) {
		if (parentObj == null) {
			parentObj = GameObject.Find("GameUI");
		}
		
		GameObject go = Resources.Load("Prefabs/GUI/OkPopUpPanel") as GameObject;
		GameObject popUp = GameObject.Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
		popUp.transform.parent = parentObj.transform;
		popUp.transform.localScale = Vector3.one;
		
		OKPopPanelController okPopUpPanelController = popUp.GetComponent<OKPopPanelController>();
		okPopUpPanelController.Initialize(cb, mode, modeType);
		okPopUpPanelController.ShowPopUp (0f);
		return popUp;
	}

	public static GameObject CreatePopUp (string message,  Action<bool> cb, GameObject parentObj = null) {
		if (parentObj == null) {
			parentObj = GameObject.Find("GameUI");
		}
		
		GameObject go = Resources.Load("Prefabs/GUI/OkPopUpPanel") as GameObject;
		GameObject popUp = GameObject.Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
		popUp.transform.parent = parentObj.transform;
		popUp.transform.localScale = Vector3.one;

		Debug.Log ("message:" + message);
		
		OKPopPanelController okPopUpPanelController = popUp.GetComponent<OKPopPanelController>();
		okPopUpPanelController.Initialize(message, cb);
		okPopUpPanelController.ShowPopUp (0f);
		return popUp;
	}
	
	/// <summary>
	/// Unhooks OK so a tap during the slide-in does nothing; the tween's oncomplete hooks it again
	/// by method name, after the given delay plus 0.3 seconds.
	/// </summary>
	public void ShowPopUp (float delay) {
		ResetPosition ();
		DisableButtons ();
		AnimateShow ("EnableButtons", delay);
	}
	
	void ClosePopUp (bool result) {
		// The callback runs at once, before the popup has moved offscreen.
		_action (result);
		AnimateClose ("DestroyPopUp");
	}
	
	void EnableButtons () {
		UIEventListener.Get (btnOk).onClick += OnClickYes;
	}
	
	void DisableButtons () {
		UIEventListener.Get (btnOk).onClick -= OnClickYes;
	}
	
	void DestroyPopUp () {
		Destroy (gameObject);
	}
	
	void ResetPosition () {
		gameObject.transform.localPosition = new Vector3 (0, 700, 0);
	}
	
	void AnimateShow (string onComplete, float delay) {
		iTween.MoveTo (gameObject, iTween.Hash("position", new Vector3(0, 40, 0), "islocal", true, "time", 0.3f, "delay", delay, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack, "oncomplete", onComplete));
	}
	
	void AnimateClose (string onComplete) {
		iTween.MoveTo (gameObject, iTween.Hash("position", new Vector3(0, 800, 0), "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "oncomplete", onComplete, "ignoretimescale", true));
	}
	
	/// <summary>
	/// Maps the mode to a CSV index: NONE gives 0, STORY 1, RIDDLE 2, and any other mode keeps the
	/// default 0; for example STORY with modeType 3 reads GetTitle(1, 3).
	/// </summary>
	public void Initialize (Action<bool> cb, GameMode gMode, int modeType) {
		_action = cb;
		string stageType = string.Empty;
		int mode = 0;
		if (gMode == GameMode.NONE) {
			mode = 0;
		} else if (gMode == GameMode.STORY) {
			mode = 1;
		} else if (gMode == GameMode.RIDDLE){
			mode = 2;
		}
		stageType = CsvManager.instance.GetTitle (mode, modeType);
		Debug.Log ("stagetype:"+stageType);
		lblDesc.text = "Awesome!\n\n You finished all 25 stages in \n\n" + stageType;

	}

	public void Initialize(string msg, Action<bool> cb) {
		Debug.Log ("here:" + msg + " " + cb.ToString());
		_action = cb;
		lblDesc.text = msg;
	}
	
	void OnClickYes (GameObject go) {
		Debug.Log ("OnClickYes");
		ClosePopUp (true);
		static_audiomanager.getInstance.PlayBtnSound();
		// A second tap during the close animation must not run the callback again.
		DisableButtons ();
	}
}
