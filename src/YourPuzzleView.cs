using UnityEngine;
using System.Collections.Generic;

namespace Puzzled {

	/// <summary>
	/// The player's own puzzles, one page a board size (3x3 to 7x7) side by side in a strip that
	/// scrolls across and settles on a page.
	/// </summary>
	public class YourPuzzleView : BasicView {

		private const string YOUR_PUZZLE_PANEL = "Prefabs/GUI/YourPuzzlePanel";
		private const string PUZZLE_GRID = "Prefabs/GUI/PuzzleGrid";

		private const string BTN_BACK = "TopLeftAnchor/BtnBack";
		private const string BTN_CREATE = "TopRightAnchor/BtnCreate";
		private const string HORIZONTAL_SCROLL = "CenterAnchor/HorizontalScroll";
		private const string ELLIPSE = "BottomAnchor/Ellipse";

		private const int SMALLEST_SIZE = 3;
		private const int LARGEST_SIZE = 7;
		private const float PAGE_WIDTH = 640f;
		private const float ELLIPSE_GAP = 30f;
		/// <summary>
		/// A drag further than this from the centred page settles on the next page that way.
		/// </summary>
		private const float NEXT_PAGE_THRESHOLD = 50f;

		#region Public Delegate
		public UIEventListener.VoidDelegate onClickBack;
		public UIEventListener.VoidDelegate onClickCreate;
		#endregion

		public List<UISprite> EllipseList = new List<UISprite>();

		private List<PuzzleGridController> _grids = new List<PuzzleGridController>();
		private UIPanel _horizontalScroll;
		private int _currentGridIndex;

		public static YourPuzzleView Create() {
			return Create<YourPuzzleView>(YOUR_PUZZLE_PANEL);
		}

		private void Awake() {
			UIEventListener.Get(GetChild(BTN_BACK)).onClick += OnClickBack;
			UIEventListener.Get(GetChild(BTN_CREATE)).onClick += OnClickCreate;
		}

		#region Private methods
		private void OnClickBack(GameObject go) {
			if (onClickBack != null) {
				onClickBack(go);
			}
		}

		private void OnClickCreate(GameObject go) {
			if (onClickCreate != null) {
				onClickCreate(go);
			}
		}
		#endregion

		/// <summary>
		/// The page the strip is centred on: 0 for 3x3.
		/// </summary>
		public int CurrentGridIndex {
			get { return _currentGridIndex; }
		}

		public UIPanel HorizontalScroll {
			get {
				if (_horizontalScroll == null) {
					_horizontalScroll = GetChild(HORIZONTAL_SCROLL).GetComponent<UIPanel>();
				}
				return _horizontalScroll;
			}
		}

		/// <summary>
		/// One page a size, each listing the puzzles saved for it (or the empty panel).
		/// </summary>
		public void CreatePuzzleGrid() {
			UIScrollView scrollView = HorizontalScroll.GetComponent<UIScrollView>();
			for (int size = SMALLEST_SIZE; size <= LARGEST_SIZE; size++) {
				GameObject page = NGUITools.AddChild(HorizontalScroll.gameObject, Resources.Load(PUZZLE_GRID, typeof(GameObject)) as GameObject);
				page.transform.localPosition = new Vector3((size - SMALLEST_SIZE) * PAGE_WIDTH, 0f);
				page.name = size + "x" + size;

				Dictionary<string, object> puzzleData = new Dictionary<string, object>();
				puzzleData["row"] = size;
				puzzleData["column"] = size;
				PuzzleGridController grid = page.GetComponent<PuzzleGridController>();
				grid.CreateMyPuzzle(size, SavedDataManager.SavedPuzzleCount(size), puzzleData, scrollView);
				_grids.Add(grid);
			}
		}

		/// <summary>
		/// One page dot a page, centred in a row under the strip.
		/// </summary>
		public void RepositionEllipse() {
			GameObject ellipse = GetChild(ELLIPSE);
			float x = -ELLIPSE_GAP * (_grids.Count - 1) / 2f;
			for (int i = 0; i < _grids.Count; i++) {
				GameObject dot = i == 0 ? ellipse : NGUITools.AddChild(ellipse.transform.parent.gameObject, ellipse);
				dot.transform.localPosition = new Vector3(x + i * ELLIPSE_GAP, ellipse.transform.localPosition.y);
				EllipseList.Add(dot.GetComponent<UISprite>());
			}
		}

		/// <summary>
		/// Lights the dot of the centred page only; the state lights the others as the strip moves.
		/// </summary>
		public void RefreshView() {
			for (int i = 0; i < EllipseList.Count; i++) {
				EllipseList[i].alpha = .3f;
			}
			EllipseList[_currentGridIndex].color = Color.white;
		}

		/// <summary>
		/// Springs the strip to the nearest page, or on to the next one when the drag went past the
		/// threshold.
		/// </summary>
		public void EnableCenter() {
			float shift = HorizontalScroll.clipOffset.x - _currentGridIndex * PAGE_WIDTH;
			int index = Mathf.RoundToInt(HorizontalScroll.clipOffset.x / PAGE_WIDTH);
			if (index == _currentGridIndex && Mathf.Abs(shift) > NEXT_PAGE_THRESHOLD) {
				index += shift > 0 ? 1 : -1;
			}
			_currentGridIndex = Mathf.Clamp(index, 0, _grids.Count - 1);

			SpringPanel spring = HorizontalScroll.GetComponent<SpringPanel>();
			spring.target = new Vector3(-_currentGridIndex * PAGE_WIDTH, 0f);
			spring.enabled = true;
		}

		public void DisableCenter() {
			HorizontalScroll.GetComponent<SpringPanel>().enabled = false;
		}

		/// <summary>
		/// Adds to each page the puzzles saved since it was built.
		/// </summary>
		public void ResetTable() {
			for (int i = 0; i < _grids.Count; i++) {
				_grids[i].ResetMyPuzzle(SavedDataManager.SavedPuzzleCount(i + SMALLEST_SIZE));
			}
		}

		/// <summary>
		/// Drops a thumbnail from the page of the selected size; the numbers left still run 1..n.
		/// </summary>
		public void DeletePuzzle(int index) {
			_grids[CreatePuzzleManager.instance.selectedRow - SMALLEST_SIZE].DeleteStage(index);
		}
	}
}
