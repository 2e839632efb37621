/*
 * Handles a tap on a suspect's judge button: records the parent suspect as ClueManager's selected
 * suspect, swaps this button for the hammer, plays the hammer animation and sound, then opens the
 * trial result.
 */
using UnityEngine;
using System.Collections;

public class JudgeController : MonoBehaviour {
	public GameObject hammer;
	public Animator judgeAnimator;

	void OnClick () {
		Debug.Log ("OnClick");
		Debug.Log("suspect name:" + transform.parent.GetComponent<Suspect>().name);
		ClueManager.instance.ResetSuspectMasks (transform.parent.gameObject);
		ClueManager.instance.selectedSuspect = transform.parent.gameObject;
		StartCoroutine (AnimateJudgeHammer());
	}

	IEnumerator AnimateJudgeHammer () {
		// A zero duration makes both fades take effect at once.
		TweenAlpha.Begin (gameObject, 0, 0);
		TweenAlpha.Begin (hammer, 0, 1);
		yield return new WaitForSeconds(0.1f);
		judgeAnimator.SetBool ("isAnimate", true);
		static_audiomanager.getInstance.play_sfx(SFX.HAMMER);
		yield return new WaitForSeconds(0.1f);
		InGameState.instance.ShowTrialResult ();
	}
}
