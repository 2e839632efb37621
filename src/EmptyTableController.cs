/*
 * Shows a placeholder panel under a given parent when a puzzle list is empty. ShowEmptyTable loads
 * and instantiates the panel prefab and fits it to the parent, then Show sets its label text by
 * list kind.
 */
using UnityEngine;

public class EmptyTableController : MonoBehaviour {
	public UILabel label;
	static public GameObject ShowEmptyTable(GameObject parentObj, EmptyTableType type)
	{
		GameObject emptyTablePrefab = Resources.Load("Prefabs/GUI/EmptyTablePanel") as GameObject;
		GameObject tablePanel = Instantiate(emptyTablePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		tablePanel.transform.parent = parentObj.transform;
		tablePanel.transform.localScale = Vector3.one;
		tablePanel.transform.localPosition = Vector3.zero;
		EmptyTableController emptyTableController = tablePanel.GetComponent<EmptyTableController>();
		emptyTableController.Show(type);
		return tablePanel;
	}
	
	/// <summary>
	/// Only the two list kinds below set text; any other type leaves the label as the prefab has
	/// it.
	/// </summary>
	public void Show(EmptyTableType type)
	{
		if (type == EmptyTableType.Type_Made)
		{
			label.text = "No Puzzles Created Yet. \n Click + button to create puzzle.";
		}
		else if (type == EmptyTableType.Type_Received)
		{
			label.text = "No Puzzles Received Yet. \n Click Search Button to get more puzzle.";
		}
	}
}
