/*
 * Builds one page of stage buttons. The title and heart colour come from the mode type. The page
 * is laid out on GameManager's row by column grid. Each slot past startingCount, up to
 * numberOfStages, gets a StageItem that registers save keys, shows clear or new marks and is
 * initialised. A page with no stages shows an empty-table panel instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageGridController : MonoBehaviour {
		
	int rowCount = 5;
	int columnCount = 5;
    int stageCounter;

	public UILabel modeLabel;
	public UISprite heartSprite;

	public List<Color> heartColor = new List<Color>();

	public void CreateStages (int stageModeIndex, int modeType, int numberOfStages = 25, int startingCount = 0) {
		
		// Mode 0 uses a fixed title per page, mode 1 reads it from CsvManager, mode 3 shows
		// "Collection" and the page number, and other modes keep the existing label.
		if(modeType == 0) {
			modeLabel.text = GetMysteryTitle(stageModeIndex + 1);
		}
		else if(modeType == 1) {
			modeLabel.text = CsvManager.instance.GetTitle(modeType, stageModeIndex);
		}

		else if(modeType == 3) {
			modeLabel.text = "Collection\n" + (stageModeIndex+1).ToString();
		}

		// heartColor needs an entry at index modeType; mode 3, for example, needs at least four
		// colours.
		heartSprite.color = heartColor[modeType];

		rowCount = GameManager.instance.stageSelectRow;
		columnCount = GameManager.instance.stageSelectColumn;
		float x = -(100 * (columnCount - 1)) / 2;
		// For 5 rows the top row sits at 250 - 110 = 140, and each later row is 100 lower.
		float y = ((100 * rowCount) / 2) - 110;
		// number only decides which slots stay blank: on page 0 with startingCount 10, slots 1 to
		// 10 stay empty and stage 11 fills slot 11; from page 1 on, number starts at 26 or more,
		// so filling begins at the first slot.
		int number = stageModeIndex*25;
		stageCounter = startingCount;

		for (int i = 0; i < rowCount; i++) {
			for (int j = 0; j < columnCount; j++) {
				number = number + 1;
				if(number > stageCounter) {
					stageCounter++;
					// Stages past numberOfStages are skipped, but x still advances, so the later
					// slots stay empty.
					if (stageCounter > numberOfStages) {
						continue;
					}
					else {
						GameObject go = Instantiate (Resources.Load("Prefabs/GUI/StageItem", typeof(GameObject))) as GameObject;
						go.transform.parent = this.transform;
						go.transform.localPosition = new Vector3 (x, y);
						go.transform.localScale = Vector3.one;
						go.name = "StageItem" + stageCounter;
						go.SetActive (true);

						StageItemController itemController = go.GetComponent<StageItemController>();
						// The key joins the game mode, page index and stage number, such as page 0
						// stage 3 ending in "_0_3".
						string key = GameManager.instance.GetGameMode(modeType) + "_" + stageModeIndex.ToString() + "_" + stageCounter.ToString();
						SaveData.getInstance.addBoolData(key, false);
						if(SavedDataManager.instance.GetClearStages(GameManager.instance.GetGameMode(modeType),stageModeIndex, stageCounter)) {
							itemController.EnableClearMark();
							itemController.checkSprite.SetActive(true);
						}
						// Lock keys are registered only for mode types other than 2 and 3.
						if(modeType != 2 && modeType != 3) {
							string lockKey = SavedDataManager.StageLockKey(GameManager.instance.GetGameMode(modeType), stageModeIndex, stageCounter);
							SaveData.getInstance.addBoolData(lockKey, true);	
						}

						if(modeType == 3) {

							// The new-mark check takes a zero-based index, so stage 1 checks index
							// 0.
							if(SavedDataManager.instance.CheckNewReceivedPuzzle(stageCounter-1)) {
								itemController.EnableNewMark(true);
							}
							else {
								itemController.EnableNewMark(false);
							}
						}

						itemController.InitializeStageItem(GameManager.instance.GetGameMode(modeType), stageModeIndex, stageCounter);
						itemController.InitializeSprite(stageCounter);
					}

				}	

				x += 100f;

            }
		
            y -= 100f;       
			x = -(100 * (columnCount - 1)) / 2;        
			
        }
		
		// An empty mode-2 page shows the Created panel, and every other mode shows the Received
		// panel.
		if(numberOfStages == 0)
		{
			if(modeType == 2)
			{
				EmptyTableController.ShowEmptyTable(gameObject, EmptyTableType.Type_Created);						

			}
			else {
				EmptyTableController.ShowEmptyTable(gameObject, EmptyTableType.Type_Received);
			}
		}
	}

	/// <summary>
	/// Pages 1 to 6 have names, and any other page gives an empty title.
	/// </summary>
	string GetMysteryTitle (int page) {
		string mysteryTitle = string.Empty;

		switch (page) {

		case 1:
			mysteryTitle = "London Cases";
			break;

		case 2:
			mysteryTitle = "Edinburgh Cases";
			break;

		case 3:
			mysteryTitle = "Damascus Cases";
			break;

		case 4:
			mysteryTitle = "Orlando Cases";
			break;

		case 5:
			mysteryTitle = "Paris\nCases";
			break;


		case 6:
			mysteryTitle = "Philadelphia Cases";
			break;

		}

		return mysteryTitle;
	}


}
