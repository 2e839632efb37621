/*
 * A pinned clue note that punches in scale when enabled and, unless it is on the end screen, types
 * its clue text out character by character. UnpinClue punches, fades it out over 0.15 seconds and
 * deactivates it. OnDisable then restores the tape, alpha and scale and clears the end-screen
 * flag, so the next enable starts from a clean state.
 */
using UnityEngine;
using System.Collections;

public class PopupClue : MonoBehaviour {

	public UISprite bg;
	public UISprite tape;
	public UILabel clue;
	public string clueText;
	public bool onendscreen;

	void Start () {
	}

	void OnEnable () {
		tape.gameObject.SetActive(true);
		iTween.PunchScale (gameObject, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0.5f), "islocal", true, "time", 0.5f));
		if (!onendscreen) {
			// Stopping by name first keeps a single typing loop writing to the label.
			StopCoroutine ("AnimateClueText");
			StartCoroutine ("AnimateClueText");
		}
	}

	IEnumerator AnimateClueText () {
		clue.text = string.Empty;
		static_audiomanager.getInstance.PlayPostIt();
		for (int i = 0; i < clueText.Length; i ++) {
			clue.text += clueText.Substring(i,1);
			// A wait shorter than a frame still resumes no sooner than the next frame, so a
			// 30-character clue takes about 30 frames.
			yield return new WaitForSeconds(0.001f);
		}
	}

	IEnumerator AnimateTape () {
		yield return new WaitForSeconds(0.3f);
		tape.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		tape.gameObject.SetActive(true);
		iTween.ScaleTo (tape.gameObject, iTween.Hash("scale", Vector3.one, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutExpo));
	}

	IEnumerator Unpin () {
		iTween.PunchScale (gameObject, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0.5f), "islocal", true, "time", 0.5f));
		TweenAlpha.Begin (gameObject, 0.15f, 0f);
		yield return new WaitForSeconds(0.15f);
		tape.gameObject.SetActive(false);
		gameObject.SetActive (false);
	}

	public void UnpinClue () {
		// Restarting the routine lets a repeated unpin start over instead of running twice.
		StopCoroutine ("Unpin");
		StartCoroutine ("Unpin");
	}

	public void SetClue (string text){
		clueText = text;
	}

	void OnDisable () {
		tape.gameObject.SetActive(false);
		tape.alpha = 1f;
		TweenAlpha.Begin(gameObject, 0, 1);
		gameObject.transform.localScale = Vector3.one;
		// The flag resets on every disable, so a caller must set it again before each enable that
		// should skip the typing.
		onendscreen = false;
	}
}
