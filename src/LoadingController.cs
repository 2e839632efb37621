/*
 * Runs the loading screen: starts the menu music, waits three seconds, loads scene index 1
 * additively in the background, waits three more, then fades this screen out over half a second
 * and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingController : MonoBehaviour {

	
	public UILabel dotLabel;
	public Animator footsteps;
	public List<GameObject> poring = new List<GameObject>();
	void Start () {
		static_audiomanager.getInstance.play_bgm("Sounds/Latest/BGM menu");
		StartCoroutine("Loading");
	}

	IEnumerator Loading () {
		yield return new WaitForSeconds(3f);
		Application.LoadLevelAdditiveAsync(1);
		yield return new WaitForSeconds(3f);
		TweenAlpha.Begin (gameObject, 0.5f, 0f);
		footsteps.enabled = false;
		yield return new WaitForSeconds(0.5f);
		DestroyObject (gameObject);
	}
}
