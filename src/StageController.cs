/*
 * Whenever the stage is enabled, its GridMaker becomes the GameManager's active grid and shows its
 * pins. On disable or deactivation it animates the pins out and turns off the lines. The static
 * instance points to the most recently awakened stage.
 */
using UnityEngine;

public class StageController : MonoBehaviour {

	public static StageController instance;
	public GameObject introObj;
	public GridMaker stageGrid;
	GameManager _gm;

	void Awake()
	{
		instance = this;
	}


	void Start() {
		
	}


	public void OnEnable() {
		_gm = GameManager.instance;
		if(stageGrid == null)
		{
			// Falls back to the GridMaker on the first child.
			stageGrid = transform.GetChild(0).GetComponent<GridMaker>();	
		}

		_gm.activegrid = stageGrid;

        _gm.activegrid.GetPins(true);
		

    }
	

	public void OnDisable() {
		AnimatePins(false);
		_gm.DisableLines(stageGrid);
    }
		
	public void AnimatePins(bool enterAnim) {
        stageGrid.AnimatePins(enterAnim);

    }

	public void DeactivateStage () {
		AnimatePins(false);
		_gm.DisableLines(stageGrid);
		_gm.SetBlur(false);
		// Destroys the GameManager's stageTodestroy object after 3 seconds, which need not be this
		// stage.
		DestroyObject(_gm.stageTodestroy.gameObject, 3.0f);

	}

}
