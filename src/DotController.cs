using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays a block: a swipe sends its dots over the board; a click on the last moved block undoes it.
/// </summary>
public class DotController : MonoBehaviour {

	public List<GameObject> DotList = new List<GameObject>();
	public List<GameObject> _usedDotList = new List<GameObject>();
	public List<Grid> targetGrid = new List<Grid>();
	public GameObject dotCountLabel;
	public bool hasMoved;
	public bool isMoving;
	public bool stageLoaded;

	public void ResetBlocks() { throw new System.NotImplementedException(); }
	public void DisableLines() { throw new System.NotImplementedException(); }
	public void ResetBool() { throw new System.NotImplementedException(); }
	public void SetActiveUndo(bool active) { throw new System.NotImplementedException(); }
}
