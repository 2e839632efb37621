using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A suspect of a case; its object's name is the suspect's name. Its traits are what the clues tell
/// of it, its mask dims it while another suspect is accused.
/// </summary>
public class Suspect : MonoBehaviour {

	public List<string> traits = new List<string>();
	public GameObject mask;
	public JudgeController judge;
}
