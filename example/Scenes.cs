/*
 * Builds the host's two scenes in code and registers their builders with Engine under indices 0
 * and 1, so Register has to run before Engine loads either scene. Each builder creates objects,
 * adds components and fills their fields the way a saved scene would. An object whose components
 * get wired is held inactive until every field is set, because an inactive object gives its
 * components no Awake or OnEnable. SetActive(true) then starts them with their fields in place.
 * Managers with nothing to wire are added straight onto new active objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The host's scenes, built as the editor would have saved them: scene 0 is the loading screen,
/// scene 1 (loaded on top of it) the UI root and the game's managers.
/// </summary>
public static class Scenes {

	public static void Register() {
		Engine.RegisterScene(0, BuildLoading);
		Engine.RegisterScene(1, BuildGame);
	}

	private static void BuildLoading() {
		new GameObject("AudioManager").AddComponent<static_audiomanager>();

		GameObject loading = new GameObject("Loading");
		loading.SetActive(false);
		LoadingController controller = loading.AddComponent<LoadingController>();
		controller.dotLabel = Child(loading, "DotLabel").AddComponent<UILabel>();
		controller.footsteps = Child(loading, "Footsteps").AddComponent<Animator>();
		controller.poring.Add(Child(loading, "Poring"));
		loading.AddComponent<PlayLoadingSFX>();
		loading.AddComponent<UIPanel>();
		loading.SetActive(true);
	}

	private static void BuildGame() {
		GameObject gameUi = new GameObject("GameUI");
		gameUi.AddComponent<UIPanel>();
		// 1136 local units become 2 world units: a child at local x 568 sits at world x 1.
		gameUi.transform.localScale = Vector3.one * (2f / 1136f);
		GameObject stages = Child(gameUi, "Stages");

		GameObject manager = new GameObject("GameManager");
		manager.SetActive(false);
		GameManager gameManager = manager.AddComponent<GameManager>();
		gameManager.loadedStageHolder = stages;
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		gameManager.puzzleBlur = camera.AddComponent<BlurOptimized>();
		gameManager.dotFont = new Font();
		gameManager.riddleFont = new Font();
		ColorManager colors = manager.AddComponent<ColorManager>();
		colors.partnerOppColor = new Color(0.9f, 0.3f, 0.3f, 1f);
		colors.partnerSameColor = new Color(0.3f, 0.5f, 0.9f, 1f);
		colors.firstBlockColor = new Color(0.9f, 0.7f, 0.2f, 1f);
		colors.obstacleColor = new Color(0.3f, 0.3f, 0.3f, 1f);
		colors.BlockColorBackgroud = new Color(0.2f, 0.2f, 0.25f, 1f);
		colors.arrowBG = new Color(0.6f, 0.6f, 0.6f, 1f);
		colors.availableCellColor = new Color(0.95f, 0.95f, 0.95f, 1f);
		colors.blockingCell = new Color(0.5f, 0.2f, 0.2f, 1f);
		colors.designated = new Color(0.4f, 0.8f, 0.4f, 1f);
		// Ten dot colours, with red rising and green falling by 0.1 a step (i = 3 gives 0.3, 0.7,
		// 0.5). Entry i of dotColor, dotLightColor and storyBgColor comes from the same base
		// colour, appended in step, so the three lists stay index-aligned.
		for (int i = 0; i < 10; i++) {
			Color color = new Color(0.1f * i, 1f - 0.1f * i, 0.5f, 1f);
			colors.dotColor.Add(color);
			colors.dotLightColor.Add(colors.AdjustColor(color, 1.2f));
			colors.storyBgColor.Add(colors.AdjustColor(color, 0.6f));
		}
		manager.SetActive(true);

		new GameObject("SavedDataManager").AddComponent<SavedDataManager>();
		new GameObject("CsvManager").AddComponent<CsvManager>();
		new GameObject("ClueManager").AddComponent<ClueManager>();
		new GameObject("CreatePuzzleManager").AddComponent<CreatePuzzleManager>();
		new GameObject("SocialGameManager").AddComponent<SocialGameManager>();
		new GameObject("MultiplayerController").AddComponent<MultiplayerController>();
		// Game's Awake and OnEnable run inside AddComponent, before gameUiRoot is assigned; only
		// its later calls see the UI root.
		new GameObject("Game").AddComponent<Game>().gameUiRoot = gameUi;
	}

	/// <summary>
	/// The new child is active itself, but under an inactive parent such as Loading it gets no
	/// lifecycle until that parent is activated.
	/// </summary>
	private static GameObject Child(GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
