/*
 * Loads the riddle panel prefab and forwards clicks on its Enter and Back buttons to public
 * delegates, but only when they have subscribers. Lookups of the input label and the stage
 * container are cached on first access.
 */
using UnityEngine;

public class RiddleView : BasicView 
{
	private const string RIDDLE_PANEL = "Prefabs/GUI/RiddlePanel";

	// names
	private const string RIDDLE_STAGES = "CenterAnchor/Stages";	
	/// <summary>
	/// Label inside the input field; RiddleState reads its text as the typed answer and writes back
	/// the uppercased form.
	/// </summary>
	private const string INPUT_FIELD = "CenterAnchor/InputField/Label";
	private const string BTN_ENTER = "CenterAnchor/BtnEnter";
	private const string BTN_BACK = "TopLeftAnchor/BtnBack";

	//Events
	public UIEventListener.VoidDelegate onClickEnter;
	public UIEventListener.VoidDelegate onClickBack;

	private UILabel _inputLbl;
	private GameObject _stage;
	
	public RiddleView() {}
	
	public static RiddleView Create()
	{
		return Create<RiddleView>(RIDDLE_PANEL);
	}
	
	void Awake()
	{
		UIEventListener.Get(GetChild(BTN_BACK)).onClick += OnClickBack;
		UIEventListener.Get(GetChild(BTN_ENTER)).onClick += OnClickEnter;
	}

	void OnClickEnter(GameObject go)
	{
		if(onClickEnter != null)
		{
			onClickEnter(go);
		}
	}	

	void OnClickBack(GameObject go)
	{
		if(onClickBack != null)
		{
			onClickBack(go);
		}
	}
	
	public UILabel LblInput
	{
		get
		{
			if(_inputLbl == null)
			{
				_inputLbl = GetChild(INPUT_FIELD).GetComponent<UILabel>();
			}
			
			return _inputLbl;
		}
	}

	public GameObject RiddleStage
	{
		get
		{
			if(_stage == null)
			{
				_stage = GetChild(RIDDLE_STAGES);	
			} 
			
			return _stage;
		}
	}
}
