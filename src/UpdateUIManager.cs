/*
 * Refreshes each listed stage through its UpdateUI, dot pass first and grid pass second, then
 * moves the stage under this object with zero offset and unit scale and removes "(Clone)" from its
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateUIManager : MonoBehaviour {
	public List<GameObject> stagesToUpdate=new List<GameObject>();

	public void UpdateStages()
	{
		Debug.Log ("UpdateStages");

			for (int i = 0; i < stagesToUpdate.Count; i++) {
				GameObject stageToUpdate = stagesToUpdate [i];
				// A stage keeps the one UpdateUI it was given on an earlier call.
				UpdateUI updateUI = NGUITools.AddMissingComponent<UpdateUI> (stageToUpdate);
				updateUI.UpdateDotUI ();
				updateUI.UpdateGrid ();
			stageToUpdate.transform.parent=this.transform;
			stageToUpdate.transform.localScale=Vector3.one;
			stageToUpdate.transform.localPosition=Vector3.zero;
			stageToUpdate.name=stageToUpdate.name.Replace("(Clone)",string.Empty);
			}
	
	}








}
