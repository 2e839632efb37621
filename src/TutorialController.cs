using UnityEngine;

/// <summary>
/// The first guided board.
/// </summary>
public class TutorialController : MonoBehaviour {

	public void StartTutorial() { throw new System.NotImplementedException(); }
}
