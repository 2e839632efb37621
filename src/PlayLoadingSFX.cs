/*
 * Plays the loading sound each time this object becomes enabled.
 */
using UnityEngine;

public class PlayLoadingSFX : MonoBehaviour {

	void OnEnable () {
		static_audiomanager.getInstance.PlayLoading ();
	}
}
