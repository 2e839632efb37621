/*
 * Wraps the game-over panel prefab. Create instantiates it through the BasicView base, Awake hooks
 * NGUI click events on the Next, Retry and Back buttons, and the properties find child objects by
 * path under the panel and cache them.
 */
using UnityEngine;

public class GameOverView : BasicView {

	private const string GAME_OVER_PANEL = "Prefabs/GUI/GameOverPanel";

	private const string LBL_TITLE = "CenterAnchor/LblTitle";
	private const string LBL_STAGE_NO = "CenterAnchor/LblStageNumber";
	private const string LBL_MOVES = "CenterAnchor/LblDesc";
	private const string BTN_NEXT = "CenterAnchor/BtnNext";
	private const string BTN_RETRY = "CenterAnchor/BtnRetry";
	private const string BTN_BACK = "TopLeftAnchor/BtnBack";

	/// <summary>
	/// Public hooks for the owning state; the private relays call them only when something has
	/// subscribed.
	/// </summary>
	public UIEventListener.VoidDelegate onClickRetry;
	public UIEventListener.VoidDelegate onClickNext;
	public UIEventListener.VoidDelegate onClickBack;

	public static GameOverView Create(){
		return Create<GameOverView>(GAME_OVER_PANEL);
	 }

	private GameObject _lblTitle;
	private UILabel _lblStageNumber;
	private UILabel _lblMoves;
	private GameObject _btnNext;
	private GameObject _btnRetry;
	private GameObject _btnBack;

	private void Awake() {
		// Reading the button properties here resolves and caches those children before any other
		// code uses them.
		UIEventListener.Get(BtnNext).onClick += OnClickNext;
		UIEventListener.Get(BtnRetry).onClick += OnClickRetry;
		UIEventListener.Get(BtnBack).onClick += OnClickBack;
	}

	private void OnClickRetry(GameObject go){
		if (onClickRetry != null)
			onClickRetry(go);
	}

	private void OnClickNext(GameObject go){
		if (onClickNext != null)
			onClickNext(go);
	}

	private void OnClickBack(GameObject go){
		if (onClickBack != null)
			onClickBack(go);
	}

	public GameObject LblTitle{
		get{
			// Each property looks up its child on first access and returns the cached object after
			// that.
			if (_lblTitle == null)
				_lblTitle = GetChild(LBL_TITLE);
			return _lblTitle;
		}
	}

	public UILabel LblStageNumber{
		get{
			if (_lblStageNumber == null)
				_lblStageNumber = GetChild(LBL_STAGE_NO).GetComponent<UILabel>();
			return _lblStageNumber;
		}
	}

	public UILabel LblMoves{
		get{
			if (_lblMoves == null)
				_lblMoves = GetChild(LBL_MOVES).GetComponent<UILabel>();
			return _lblMoves;
		}
	}

	public GameObject BtnNext{
		get{
			if (_btnNext == null)
				_btnNext = GetChild(BTN_NEXT);
			return _btnNext;
		}
	}

	public GameObject BtnRetry{
		get{
			if (_btnRetry == null)
				_btnRetry = GetChild(BTN_RETRY);
			return _btnRetry;
		}
	}

	public GameObject BtnBack{
		get{
			if (_btnBack == null)
				_btnBack = GetChild(BTN_BACK);
			return _btnBack;
		}
	}
}
