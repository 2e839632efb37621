/*
 * Lays out numbered puzzle thumbnails in a five-column grid under the grid object and counts them
 * in totalStages. CreateMyPuzzle sets the size label and the scroll views, then builds the first
 * set. ResetMyPuzzle adds only the items past the current totalStages, because CreateStages skips
 * every counter up to that count. DeleteStage removes the last child. An empty-table panel appears
 * when the count is zero and is destroyed when ResetMyPuzzle gets a positive count.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleGridController : MonoBehaviour {

	public UILabel puzzleTypeLabel;
	public GameObject grid;
	public UIScrollView horizontalScrollView;
	public UIScrollView verticalScrollView;
	public GameObject dragView;

	GameObject _emptyTablePanel;

	int rowCount = 5;
	int columnCount = 5;
    int stageCounter;
	int _puzzleRowCount;
	int totalStages;

	public void CreateMyPuzzle (int puzzleRowCount, int numberOfPuzzles, Dictionary<string, object> puzzleData, UIScrollView hScrollView) {
		_puzzleRowCount = puzzleRowCount;
		// With totalStages at zero, CreateStages builds every item starting from 1.
		totalStages = 0;
		// puzzleData must hold "row" and "column" values that parse as integers, or this throws.
		int rows = int.Parse(puzzleData["row"].ToString());
		int columns = int.Parse(puzzleData["column"].ToString());
		horizontalScrollView = hScrollView;
		puzzleTypeLabel.text = rows.ToString() + "x" + columns.ToString();
		CreateStages(numberOfPuzzles);
		totalStages = numberOfPuzzles;

		dragView.GetComponent<DragScrollViewHorizontal>().scrollView = horizontalScrollView;
		dragView.GetComponent<DragScrollViewVertical>().scrollView = verticalScrollView;

	}

	public void ResetMyPuzzle(int numberOfPuzzles) {
		if(numberOfPuzzles > 0) {
			if(_emptyTablePanel != null) {
				NGUITools.Destroy(_emptyTablePanel);
				_emptyTablePanel = null;
			}
			CreateStages(numberOfPuzzles);
			totalStages = numberOfPuzzles;
		}
	}

    private void CreateStages(int numberOfPuzzles) {
        stageCounter = 0;
        // Rows round up: 12 puzzles over 5 columns gives 2 remainder 2, so 3 rows.
        if (numberOfPuzzles % columnCount == 0) {
            rowCount = numberOfPuzzles/columnCount;
        }
        else {
            rowCount = (numberOfPuzzles/columnCount)+1;
        }
		// With 5 columns, -(100*4)/2 = -200, so the columns sit at -200, -100, 0, 100 and 200,
		// centred on zero.
		float x = -(100 * (columnCount - 1)) / 2;        
        float y = 0;

        for (int i = 0; i < rowCount; i++) {
            for (int j = 0; j < columnCount; j++) {				
                stageCounter++;
				// Existing items are skipped, so only new ones are made; with totalStages 7 and
				// numberOfPuzzles 9, items 8 and 9 fill row two, columns three and four.
				if(stageCounter > totalStages)
				{
					if(stageCounter > numberOfPuzzles)
					{
						return;
					}
					GameObject go = Instantiate(Resources.Load("Prefabs/GUI/PuzzleThumbnailItem", typeof(GameObject))) as GameObject;
	                go.transform.parent = grid.transform;
	                go.transform.localPosition = new Vector3 (x, y);
	                go.transform.localScale = Vector3.one;
	                go.name = "PuzzleItem_" + stageCounter;
	                go.SetActive (true);				
					go.GetComponent<PuzzleThumbnailItemController>().InitializeItem(_puzzleRowCount, stageCounter, horizontalScrollView, verticalScrollView);
				}
                x += 100f;
            }
            y -= 100f;                   
    		x = -(100 * (columnCount - 1)) / 2;
			
        }
		if(numberOfPuzzles == 0 && _emptyTablePanel == null)
		{
			_emptyTablePanel = EmptyTableController.ShowEmptyTable(gameObject, EmptyTableType.Type_Created);
		}
	}
	public void DeleteStage (int index) {
		for(int i = 0; i < grid.transform.childCount; i++)
		{
			// Only the last child under the grid is destroyed, and totalStages drops by one for
			// it.
			if(i == grid.transform.childCount - 1)
			{
				NGUITools.Destroy(grid.transform.GetChild(i).gameObject);
				totalStages = totalStages - 1;
			}
		}
		if(totalStages == 0 && _emptyTablePanel == null)
		{
			_emptyTablePanel = EmptyTableController.ShowEmptyTable(gameObject, EmptyTableType.Type_Created);
		}
	}

}
