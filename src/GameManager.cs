/*
 * Holds the shared state of a puzzle session in a singleton: the current mode, stage and move
 * counts, the loaded stage prefab and the ordered list of dots the player has used. Stages are
 * loaded from Resources by a path built from the game mode, stage mode and stage number, then
 * parented under a holder object. AddUsedBlock and RemoveUsedBlock keep only the newest used dot
 * clickable and undoable. UndoAllMoves and DisableLines walk a GridMaker's blocks and partner
 * controllers to reset them. The class also drives the iTween camera fade created in Start, the
 * puzzle blur and the sound-effect repeat count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityStandardAssets.ImageEffects;

public class GameManager : MonoBehaviour {

	private const string STAGE_PATH = "Prefabs/StageModes/";

	public static GameManager instance;
	
	[HideInInspector] public int maxMoves = 300;
	public int numberOfModes = 2;

	[Header("Stage Info")]
	public GameMode gameMode;

	[HideInInspector] public int stageSelectRow = 5;
	[HideInInspector] public int stageSelectColumn = 5;
	public int currentModeNum;
	public int currentStageMode;
	public int currentStage;
	public int usedDotCount;
	public GameObject activeStage;
	public GameObject loadedStage;
	/// <summary>
	/// Ordered chain of used dots; after AddUsedBlock or RemoveUsedBlock, only the last entry keeps
	/// its collider and undo enabled.
	/// </summary>
	public List<GameObject> usedBlockList = new List<GameObject>();

	[HideInInspector] public int movesUsed;
	[HideInInspector] public int riddleStage;
	[HideInInspector] public bool isMoving;
	[HideInInspector] public bool inTutorial;
	[HideInInspector] public bool isFinishedTutorial;
	[HideInInspector] public bool movingToArrow;
	[HideInInspector] public bool inGame;
	[HideInInspector] public GameObject cameraFade;

	[Space(10)]
	public BlurOptimized puzzleBlur;

	private Color spriteColor;

	public GameObject tutorialPanel;

	public GameObject loadedStageHolder;
	public GridMaker activegrid;
	public Font dotFont;
	public Font riddleFont;
	public StageController stageController;
	public StageController stageTodestroy;
	public bool foundNewObject;

	//play SFX param
	public int SFXplayCount = 1; 
	/// <summary>
	/// Divisor in SetSFXCount and GetSuspectCount; it is a float so the divisions there are not
	/// integer divisions.
	/// </summary>
	public float dotCount;

	public Camera endscreen;

	public GameObject cluePanel;

	void Awake(){
		// The first GameManager to wake becomes the instance; later ones leave it as it is.
		if (instance == null){
			instance = this;
		}
	}

	void Start () {
		// Creates the overlay that FadeIn and FadeOut animate, so those calls need Start to have
		// run first.
		cameraFade = iTween.CameraFadeAdd();
		cameraFade.layer = 10;
	}

	public void LoadTutorial(){
		if (!SavedDataManager.instance.GetTutorialStatus()){
			tutorialPanel = Instantiate(Resources.Load("Prefabs/GUI/TutorialPanel", typeof(GameObject))) as GameObject;
			tutorialPanel.transform.parent = Game.instance.gameUiRoot.transform;
			// Setting the parent keeps the world scale, so the local scale is reset to match the
			// UI root.
			tutorialPanel.transform.localScale = Vector3.one;
		}
	}

	public void FadeIn(float time = 0.5f){
		// Snaps the overlay alpha to 0 so the tween always starts from 0, then animates it to 1
		// over the given time in seconds.
		iTween.CameraFadeTo(0, 0);
		iTween.CameraFadeTo(1, time);
	}
	
	public void FadeOut(){
		iTween.CameraFadeTo(0, 0.5f);
	}
	
	public void LoadStage(int stage){
		// For example, RIDDLE with stage mode 2 and stage 5 gives
		// Prefabs/StageModes/RIDDLE/2/RIDDLE_2_5.
		string stagePath = gameMode.ToString()+"/"+currentStageMode.ToString()+"/"+gameMode.ToString()+"_"+currentStageMode.ToString()+"_"+stage.ToString();
		Debug.Log(STAGE_PATH + stagePath);
		this.loadedStage = Instantiate(Resources.Load(STAGE_PATH + stagePath, typeof(GameObject))) as GameObject;
		if (loadedStage != null){
			this.loadedStage.transform.parent = loadedStageHolder.transform;
			this.loadedStage.transform.localPosition = Vector3.zero;
			this.loadedStage.transform.localScale = Vector3.one;
			this.stageController = loadedStage.GetComponent<StageController>();
		}
	}

	#region Used Block List
	public void AddUsedBlock(GameObject go){
		usedBlockList.Add(go);

		UISprite goSprite = go.GetComponent<UISprite>();
		spriteColor = goSprite.color;

		// go was just appended, so LastIndexOf(go) - 1 is the previous last entry, which loses its
		// collider and undo.
		if (usedBlockList.Count > 1){
			BoxCollider prevCollider = usedBlockList[usedBlockList.LastIndexOf(go) - 1].GetComponent<BoxCollider>();
			usedBlockList[usedBlockList.LastIndexOf(go) - 1].GetComponent<DotController>().SetActiveUndo(false);
			prevCollider.enabled = false;
		}
	}
	
	public void RemoveUsedBlock(GameObject go){
		// The last occurrence goes, as AddUsedBlock looks at the last one.
		if (usedBlockList.Contains(go)){
			usedBlockList.RemoveAt(usedBlockList.LastIndexOf(go));
		}
		
		// Re-enables the sprite, undo and collider of whatever is now last, even when go was not
		// in the list.
		if (usedBlockList.Count > 0){
			UISprite goSprite = usedBlockList.Last().GetComponent<UISprite>();
			BoxCollider goCollider = usedBlockList.Last().GetComponent<BoxCollider>();
			goSprite.enabled = true;
			usedBlockList.Last().GetComponent<DotController>().SetActiveUndo(true);
			goCollider.enabled = true;
		}
	}
	
	public void ClearUsedBlocks(){
		usedBlockList.Clear();
		usedDotCount = 0;
	}
	#endregion

	/// <summary>
	/// This mapping must match GetGameMode; any number outside -1 to 3 falls back to QUOTES.
	/// </summary>
	public void SetGameMode(int modeNum){
		switch (modeNum){
		case -1:
			gameMode = GameMode.MULTIPLAYER;
			break;
		case 0:
			gameMode = GameMode.QUOTES;
			break;
		case 1:
			gameMode = GameMode.RIDDLE;
			break;
		case 2:
			gameMode = GameMode.MY_PUZZLE;
			break;
		case 3:
			gameMode = GameMode.RANDOM;
			break;
		default:
			gameMode = GameMode.QUOTES;
			break;
		}
	}

	public GameMode GetGameMode(int modeNum){
		switch (modeNum){
		case -1:
			return GameMode.MULTIPLAYER;
		case 0:
			return GameMode.QUOTES;
		case 1:
			return GameMode.RIDDLE;
		case 2:
			return GameMode.MY_PUZZLE;
		case 3:
			return GameMode.RANDOM;
		default:
			return GameMode.QUOTES;
		}
	}

	public void UndoAllMoves(GridMaker gm = null){
		if (gm == null){
			gm = GridMaker.instance;
		}
		
		usedDotCount = 0;

		// Blocks and controllers are reset before the lists are cleared, because clearing drops
		// the only references held here.
		for (int i = 0; i < gm.playerBlocks.Count; i++){
			gm.playerBlocks[i].GetComponentInChildren<DotController>().ResetBlocks();
		}
		for (int i = 0; i < gm.partnerSameController.Count; i++){
			if (gm.partnerSameController[i].stageLoaded){
				gm.partnerSameController[i].ResetMoveFlags();
			}
		}
		for (int i = 0; i < gm.partnerOppController.Count; i++){
			if (gm.partnerOppController[i].stageLoaded){
				gm.partnerOppController[i].ResetMoveFlags();
			}
		}
		usedBlockList.Clear();
		gm.playerBlocks.Clear();
	}

	/// <summary>
	/// Unlike UndoAllMoves, this resets every partner controller without checking stageLoaded and
	/// leaves both lists untouched.
	/// </summary>
	public void DisableLines(GridMaker gm = null){
		if(gm == null){
			gm = GridMaker.instance;
		}
		for (int i = 0; i < gm.playerBlocks.Count; i++){
			DotController ctrlr = gm.playerBlocks[i].GetComponentInChildren<DotController>();
			if (ctrlr != null){
				ctrlr.DisableLines();
			}
		}

		for (int i = 0; i < gm.partnerSameController.Count; i++){
			gm.partnerSameController[i].ResetMoveFlags();
		}

		for (int i = 0; i < gm.partnerOppController.Count; i++){
			gm.partnerOppController[i].ResetMoveFlags();
		}
	}

	public void SetBlur(bool isEnable){
		puzzleBlur.enabled = isEnable;
	}

	public void SetSFXCount(int loopSFXCount){
		// Spreads the loop count over the dots, then clamps to at least 1 and at most the dot
		// count; e.g. 20 loops over 8 dots gives 2 (2.5 rounds to the even value), and 20 over 3
		// dots is capped at 3.
		SFXplayCount = Mathf.RoundToInt(loopSFXCount / dotCount);
		SFXplayCount = Mathf.Clamp(SFXplayCount, 1, (int)dotCount);
	}

	public int GetSuspectCount(){
		// Takes the floor of a third of the dot count and holds it between 3 and 4: 8 dots gives
		// 2, raised to 3, and 15 gives 5, lowered to 4.
		return Mathf.Clamp(Mathf.FloorToInt(dotCount / 3), 3, 4);
	}
}
