/*
 * Runs the stage-complete screen as a game state. OnStart creates and shows a GameOverView, caches
 * the Game and GameManager singletons, subscribes to the view's buttons and fills in the labels.
 * OnEnd unsubscribes before the base teardown. Each button handler resets the move count and
 * switches state, and Next also advances the stage index.
 */
using UnityEngine;
using System.Collections;

public class GameOverState : BasicGameState {

	public static GameOverState instance;

	private GameOverView _gameOverView;
	private Game _game;
	private GameManager _gManager;

	private void Awake() {
		// Each new instance overwrites this, unlike the first-wins rule in GameManager.
		instance = this;	
	}

	public override void OnStart (){
		view = GameOverView.Create();
		view.Show(true, true);

		// The listener setup and Init both use this cast reference, so it must be set before they
		// run.
		_gameOverView = view as GameOverView;
		_game = Game.instance;
		_gManager = GameManager.instance;

		AddGUIListeners();
		Init();
	}
	
	public override void OnUpdate (){
		base.OnUpdate();
	}
	
	public override void OnEnd (){
		RemoveGUIListeners();
		base.OnEnd();
	}

	private void AddGUIListeners(){
		_gameOverView.onClickRetry += OnClickRetry;
		_gameOverView.onClickNext += OnClickNext;
		_gameOverView.onClickBack += OnClickBack;
	}

	private void RemoveGUIListeners(){
		_gameOverView.onClickRetry -= OnClickRetry;
		_gameOverView.onClickNext -= OnClickNext;
		_gameOverView.onClickBack -= OnClickBack;
	}

	private void Init(){
		// The stage number is shown 1-based, so stage index 0 reads as 1.
		_gameOverView.LblStageNumber.text = (_gManager.currentStage + 1).ToString();
		_gameOverView.LblMoves.text = "You finished this stage in " + _gManager.movesUsed.ToString() + " moves!";

		StartCoroutine(AnimateWidgets(0.1f));
	}

	private void OnClickBack(GameObject go){
		Debug.Log("OnClickBack");
		_gManager.movesUsed = 0;
		_game.ChangeState(GameStateType.MAIN_MENU, true);
	}

	private void OnClickRetry(GameObject go){
		Debug.Log("OnClickRetry");
		_gManager.movesUsed = 0;
		_game.ChangeState(GameStateType.IN_GAME, true);
	}

	private void OnClickNext(GameObject go){
		Debug.Log("OnClickNext");
		// The stage index is incremented before the state change; Retry leaves the index as it is.
		_gManager.currentStage ++;
		_gManager.movesUsed = 0;
		_game.ChangeState(GameStateType.IN_GAME, true);
	}

	private IEnumerator AnimateWidgets(float delay){
		// Both buttons start invisible so they stay hidden until their own pop-in; the back button
		// is not animated.
		_gameOverView.BtnRetry.GetComponent<UIWidget>().alpha = 0;
		_gameOverView.BtnNext.GetComponent<UIWidget>().alpha = 0;
		yield return new WaitForSeconds(delay);

		// ScaleFrom grows each widget from half size to its current size; with the 0.1 s delay
		// from Init, Retry appears at 0.6 s and Next at 0.7 s.
		iTween.ScaleFrom(_gameOverView.LblTitle, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
		
		yield return new WaitForSeconds(0.5f);
		_gameOverView.BtnRetry.GetComponent<UIWidget>().alpha = 1;
		iTween.ScaleFrom(_gameOverView.BtnRetry, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
		
		yield return new WaitForSeconds(0.1f);
		_gameOverView.BtnNext.GetComponent<UIWidget>().alpha = 1;
		iTween.ScaleFrom(_gameOverView.BtnNext, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
	}
}
