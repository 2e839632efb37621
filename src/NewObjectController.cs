/*
 * Shows a "new object" intro card that fades in; tapping its button hides the current entry of
 * InGameState's introObj list and shows the next one, and once the list is empty the stage loads
 * half a second later while the card fades and is destroyed.
 */
using UnityEngine;

public class NewObjectController : MonoBehaviour {

	public GridMaker thisGrid;
	public GameObject btnGotIt;
	private InGameState ig;
	// Use this for initialization
	void Start () {
		TweenAlpha.Begin (gameObject, 0.5f, 1f);
		ig = InGameState.instance;
		UIEventListener.Get (btnGotIt).onClick += OnClickGotIt;
		Invoke ("AnimatePins", 0.3f);
	}

	void OnClickGotIt (GameObject go) {
		UIEventListener.Get (btnGotIt).onClick -= OnClickGotIt;
		static_audiomanager.getInstance.PlayBtnSound();
		ig.introObj[0].SetActive(false);
		// Removing index 0 shifts the next intro into index 0, which the following check shows.
		ig.introObj.Remove(InGameState.instance.introObj[0]);
		if(ig.introObj.Count > 0){
			ig.introObj[0].SetActive(true);
			Debug.Log (ig.introObj[0].name);
		}
		if(ig.introObj.Count <= 0){
			Invoke ("LoadIngame",0.5f);
		}
		TweenAlpha.Begin (gameObject, 0.3f, 0f);
		Destroy (gameObject, 0.5f);
	}

	void AnimatePins () {
		Debug.Log ("Invoke animate pins");
	}

	void LoadIngame () {
		ig.LoadStage ();
		GameManager.instance.foundNewObject = false;
	}

}
