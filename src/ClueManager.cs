using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The suspects of a case, the murderer among them, and the clues each move uncovers.
/// </summary>
public class ClueManager : MonoBehaviour {

	private const string SUSPECT_DATA = "Data/Suspects";
	private const string SUSPECT_PREFAB = "Prefabs/GUI/Suspect";

	public static ClueManager instance;

	public string murderer;
	public GameObject selectedSuspect;
	public List<GameObject> suspectGOList = new List<GameObject>();
	public List<GameObject> allpopupGO = new List<GameObject>();

	// The clues of this case not told yet, each {owner, trait}, and the leads told so far.
	private List<string[]> _clues = new List<string[]>();
	private List<string> _leads = new List<string>();

	void Awake() {
		instance = this;
	}

	#region SUSPECTS
	/// <summary>
	/// Starts a case: count suspects drawn from the data file, each named and holding its traits,
	/// under the suspect panel, one of them the murderer.
	/// </summary>
	public void GetRandomSuspect(int count) {
		for (int i = 0; i < suspectGOList.Count; i++) {
			Destroy(suspectGOList[i]);
		}
		suspectGOList.Clear();
		allpopupGO.Clear();
		_clues.Clear();
		_leads.Clear();

		TextAsset data = Resources.Load(SUSPECT_DATA) as TextAsset;
		List<string> rows = new List<string>(data.text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
		for (int i = 0; i < count; i++) {
			int rand = Random.Range(0, rows.Count);
			string[] fields = rows[rand].Trim().Split(',');
			rows.RemoveAt(rand);

			GameObject go = Instantiate(Resources.Load(SUSPECT_PREFAB, typeof(GameObject))) as GameObject;
			go.name = fields[0];
			Suspect suspect = go.GetComponent<Suspect>();
			for (int t = 1; t < fields.Length; t++) {
				suspect.traits.Add(fields[t]);
			}
			InGameState.instance.ParentSuspect(go);
			suspectGOList.Add(go);
		}
		murderer = suspectGOList[Random.Range(0, count)].name;
	}

	public void ResetSuspects() {
		for (int i = 0; i < suspectGOList.Count; i++) {
			Suspect suspect = suspectGOList[i].GetComponent<Suspect>();
			suspect.mask.SetActive(false);
			TweenAlpha.Begin(suspect.judge.gameObject, 0, 1);
			TweenAlpha.Begin(suspect.judge.hammer, 0, 0);
			suspect.judge.judgeAnimator.SetBool("isAnimate", false);
		}
	}

	/// <summary>
	/// Dims every suspect but the accused one.
	/// </summary>
	public void ResetSuspectMasks(GameObject selected) {
		for (int i = 0; i < suspectGOList.Count; i++) {
			suspectGOList[i].GetComponent<Suspect>().mask.SetActive(suspectGOList[i] != selected);
		}
	}

	/// <summary>
	/// On the end screen: the murderer's notes come up beside the suspects to accuse.
	/// </summary>
	public void ShowMurderTut() {
		InGameView view = InGameState.instance.view as InGameView;
		view.MurderNotes.transform.Find("LblClue").GetComponent<UILabel>().text = GetMurderClues();
		TweenAlpha.Begin(view.MurderNotes, 0.2f, 1);
	}

	public string GetMurderClues() {
		for (int i = 0; i < suspectGOList.Count; i++) {
			if (suspectGOList[i].name == murderer) {
				return string.Join("\n", suspectGOList[i].GetComponent<Suspect>().traits.ToArray());
			}
		}
		return string.Empty;
	}
	#endregion

	#region CLUES
	/// <summary>
	/// The clue of one move: {owner, trait}, a trait of one of the case's suspects not told yet (all
	/// of them again once each was told).
	/// </summary>
	public string[] NextClue() {
		if (_clues.Count == 0) {
			for (int i = 0; i < suspectGOList.Count; i++) {
				List<string> traits = suspectGOList[i].GetComponent<Suspect>().traits;
				for (int t = 0; t < traits.Count; t++) {
					_clues.Add(new string[] { suspectGOList[i].name, traits[t] });
				}
			}
		}
		int rand = Random.Range(0, _clues.Count);
		string[] clue = _clues[rand];
		_clues.RemoveAt(rand);
		return clue;
	}

	/// <summary>
	/// Keeps a clue pinned on popup. When every popup holds one, the oldest is unpinned and freed
	/// for the next move.
	/// </summary>
	public void SaveCollectedClue(string owner, string clue, GameObject popup) {
		_leads.Add("The " + owner + " " + clue);
		allpopupGO.Remove(popup);
		allpopupGO.Add(popup);
		if (InGameState.instance.topPopup.Count == 0) {
			GameObject oldest = allpopupGO[0];
			allpopupGO.RemoveAt(0);
			InGameState.instance.UpdateCluePopup(oldest);
		}
	}

	public string GetLeadsGathered() {
		return string.Join("\n", _leads.ToArray());
	}

	/// <summary>
	/// Pins the case's clues on the end screen, their text whole.
	/// </summary>
	public void PinAllClues() {
		for (int i = 0; i < allpopupGO.Count; i++) {
			PopupClue popup = allpopupGO[i].GetComponent<PopupClue>();
			popup.onendscreen = true;
			popup.clue.text = popup.clueText;
			allpopupGO[i].SetActive(true);
		}
	}

	public void UnpinAllClues() {
		for (int i = 0; i < allpopupGO.Count; i++) {
			allpopupGO[i].GetComponent<PopupClue>().UnpinClue();
		}
	}
	#endregion
}
