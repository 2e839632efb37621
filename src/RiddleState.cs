/*
 * Runs a riddle screen that shows one stage at a time, chosen by GameManager.instance.riddleStage.
 * OnStart creates the view, hooks Enter and Back, and enables that stage. Enter uppercases the
 * typed text and compares it with the stage's answer label. A match shows the answer in place of
 * the riddle, waits three seconds, increments the stage index and switches to the riddle state
 * again.
 */
using UnityEngine;
using System.Collections;

public class RiddleState : BasicGameState 
{
	private RiddleView _riddleView; 

	public RiddleState() {}
	
	void Awake() 
	{

	}
	
	public override void OnStart ()
	{
		view = RiddleView.Create();
		_riddleView = view as RiddleView;

		AddGUIListeners();

		base.OnStart();

		EnableStage(GameManager.instance.riddleStage);
	}
	
	public override void OnUpdate ()
	{
		base.OnUpdate ();
	}
	
	public override void OnEnd ()
	{
		RemoveGUIListeners();

		base.OnEnd ();		
	}

	private void AddGUIListeners() 
	{
		_riddleView.onClickEnter += OnClickEnter;
		_riddleView.onClickBack += OnClickBack;
	}
	
	private void RemoveGUIListeners()
	{
		_riddleView.onClickEnter -= OnClickEnter;
		_riddleView.onClickBack -= OnClickBack;
	}

	void OnClickEnter(GameObject go)
	{
		Debug.Log("OnClickEnter");
		// The comparison is exact and case-sensitive after uppercasing, so only answers stored in
		// upper case can match; a wrong entry only leaves the text uppercased.
		_riddleView.LblInput.text = _riddleView.LblInput.text.ToUpper();
		Debug.Log(_riddleView.LblInput.text);
		// Each stage holds the riddle label at child 0 and the answer label at child 1.
		string answer = _riddleView.RiddleStage.transform.GetChild(GameManager.instance.riddleStage).transform.GetChild(1).GetComponent<UILabel>().text;
		Debug.Log(answer);
		if(_riddleView.LblInput.text.Equals(answer))
		{
			StartCoroutine(AnimatePopUp(answer));		
		}
	}

	void OnClickBack(GameObject go)
	{
		MonoSingleton<Game>.instance.ChangeState(GameStateType.MAIN_MENU);
	}

	private void EnableStage(int index)
	{
		// An index past the last stage wraps to 0 and is stored back; e.g. with four stages, index
		// 4 shows stage 0.
		if(index < _riddleView.RiddleStage.transform.childCount)
		{
			_riddleView.RiddleStage.transform.GetChild(index).gameObject.SetActive(true);
		}
		else
		{
			GameManager.instance.riddleStage = 0;
			_riddleView.RiddleStage.transform.GetChild(GameManager.instance.riddleStage).gameObject.SetActive(true);
		}
	}

	IEnumerator AnimatePopUp(string answer)
	{
		GameObject riddle = _riddleView.RiddleStage.transform.GetChild(GameManager.instance.riddleStage).transform.GetChild(0).gameObject;
		riddle.GetComponent<UILabel>().text = answer;
		iTween.ScaleFrom(riddle, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
		// The answer stays on screen for three seconds before the index advances.
		yield return new WaitForSeconds(3f);
		GameManager.instance.riddleStage++;
		MonoSingleton<Game>.instance.ChangeState(GameStateType.RIDDLE, true);
	}
}
