using UnityEngine;
using System.Collections;

/// <summary>
/// The first guided board, over the stage select on the first start. Solving it saves the tutorial
/// as done, takes the panel away and brings back the menu's settings button and logo.
/// </summary>
public class TutorialController : MonoBehaviour {

	/// <summary>
	/// The panel's board then starts in TUTORIAL mode: lower on the screen, its cells popping in.
	/// </summary>
	public void StartTutorial()
	{
		GameManager.instance.gameMode = GameMode.TUTORIAL;
	}

	/// <summary>
	/// Called by the board's last move.
	/// </summary>
	public void FinishTutorial()
	{
		SavedDataManager.instance.SaveTutorialStatus(true);
		GameManager.instance.ClearUsedBlocks();
		StartCoroutine(EndTutorial());
	}

	IEnumerator EndTutorial()
	{
		// The board's win animation plays first.
		yield return new WaitForSeconds(2f);
		StageSelectView stageSelect = StageSelectState.instance.view as StageSelectView;
		stageSelect.BtnSettings.SetActive(true);
		stageSelect.ImgLogo.SetActive(true);
		TweenAlpha.Begin(stageSelect.ScrollViewPanel.transform.GetChild(0).gameObject, 0.5f, 1f);
		TweenAlpha.Begin(stageSelect.ImgEllipse, 0.5f, 1f);
		Destroy(gameObject);
	}
}
