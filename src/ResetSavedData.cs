/*
 * An inspector toggle that deletes all PlayerPrefs once, then clears itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ResetSavedData : MonoBehaviour {

	public bool reset;

	void Update () {
		if (reset) {
			PlayerPrefs.DeleteAll ();
			reset = false;
		}
	}
}
