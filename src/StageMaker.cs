using UnityEngine;

/// <summary>
/// A stage's board size, read by GridMaker from the last stage to wake.
/// </summary>
public class StageMaker : MonoBehaviour {

	public static StageMaker instance;

	public int rowSize;
	public int columnSize;

	void Awake() {
		instance = this;
	}
}
