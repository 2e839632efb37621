/*
 * Sets up one stage button. InitializeStageItem shows either the stage number or a lock based on
 * the saved lock state, and always shows stage 1 unlocked. EnableClearMark shows the check with a
 * punch-scale animation. InitializeSprite picks the button face from the stage number. The button
 * object's name encodes the page and the stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageItemController : MonoBehaviour {

	public GameObject button;
	public GameObject newSprite;
	public GameObject checkSprite;

	public UISprite checkBg;
	public UISprite buttonSprite;
	public UISprite lockSprite;


	public UILabel label;

	int _stageNumber;
	int _stageModeIndex;

	public List<Color> buttonColor = new List<Color>();


	void Awake()
	{
	}

	void Start()
	{
	}

	#region STAGE ITEM INITIALIZATION

	public void InitializeStageItem(GameMode mode, int stageModeIndex, int stageNumber) {
		_stageNumber = stageNumber;
		_stageModeIndex = stageModeIndex;

		if(!SavedDataManager.StageIsLocked(mode, stageModeIndex, stageNumber))
		{
			label.text = _stageNumber.ToString();
			lockSprite.gameObject.SetActive(false);
		}
		else {
			// A locked stage hides its number and its check mark, even if the check was shown
			// earlier.
			label.text = " ";
			lockSprite.gameObject.SetActive(true);
			checkSprite.SetActive(false);
		}

		// Stage 1 is shown unlocked whatever its saved state, and UnlockNextStage is called with
		// stage 1.
		if(stageNumber == 1)
		{
			SavedDataManager.UnlockNextStage(mode, stageModeIndex, stageNumber);
			label.text = _stageNumber.ToString();
			lockSprite.gameObject.SetActive(false);
		}

		// For example, page 2 stage 7 names the button "2_7".
		button.name = _stageModeIndex.ToString() + "_" + _stageNumber.ToString();

	}

	public void EnableClearMark()
	{
		checkSprite.gameObject.SetActive(true);

		// The check scales by an extra 0.5 on each axis over half a second, in local space.
		iTween.PunchScale(checkSprite, iTween.Hash("amount",new Vector3(.5f,.5f,.5f),"time",.5f, "islocal",true));

	}

	public void EnableNewMark(bool enabled) {
		newSprite.gameObject.SetActive(enabled);
	}

	#endregion

	#region EVENT HANDLERS

	public void RemovedLock (int stageNum)
	{
		lockSprite.gameObject.SetActive(false);
		label.text = stageNum.ToString();
	}


	#endregion

	public void InitializeSprite (int stageNumber) {
		// Random.Range with integers excludes the maximum, so stage 40 gets a random face from "1"
		// to "25" that can differ on each call.
		if(stageNumber > 25)
		{
			stageNumber = Random.Range(1, 26);
		}
		
		buttonSprite.spriteName = stageNumber.ToString();
	}
}
