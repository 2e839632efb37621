/*
 * Restyles a stage's board in place. UpdateDotUI and UpdateGrid each walk every child of the child
 * named "Board", one child per grid cell. UpdateDotUI handles only cells that hold a block: it
 * clears shadows and template children, picks dot and blank background sprites from the block's
 * name, adds count labels and undo marks, and restyles lines, undo sprites and partner icons, then
 * calls the cell's Grid. UpdateGrid picks the cell sprite from the Grid's childName and turns
 * arrows and teleports to their direction. The transform fields are shared cursors that both
 * passes reassign for each cell.
 */
using UnityEngine;

public class UpdateUI : MonoBehaviour
{

		/// <summary>
		/// Replaced from GameManager.instance at the start of each UpdateDotUI call, so a font set
		/// in the inspector is overwritten then.
		/// </summary>
		public Font dotFont;
		/// <summary>
		/// Cursors for the board, the current cell and the cell's first child; each pass reassigns
		/// them for every cell.
		/// </summary>
		Transform boardTransform;
		Transform gridTransform;
		Transform blockTransform;

		int blockDotCount;

		/// <summary>
		/// The dot sprite name chosen for the first dot-like child of a block; later dot-like
		/// children of the same block are given the same name.
		/// </summary>
		private string cachedDotSprite;
		private string lineRendererType;
		/// <summary>
		/// Stays false until the first dot-like child of the current block has chosen its sprite.
		/// </summary>
		private bool hasNewSprite = false;

		//dotspritelibrary
	
		private enum DotTypeSprite
		{
				/// <summary>
				/// Member names become sprite names through ToString, so renaming a member changes
				/// which atlas sprite is shown.
				/// </summary>
				DotNormal1,
				DotNormal2,
				DotNormal3,
				DotSame,
				DotObstacle,
				DotOpposite,
				DotDesignated,
				DotFirst
		}

		private enum DotTypeSpriteBlank
		{
				/// <summary>
				/// These names get the suffix "Blank" to form background sprite names, so DotFirst
				/// gives "DotFirstBlank".
				/// </summary>
				DotNormal1,
				DotNormal2,
				DotNormal3,
				DotSame,
				DotObstacle,
				DotOpposite,
				DotDesignated,
				DotFirst

		}

		private enum DotLineRenderer
		{
				DotNormal1,
				DotNormal2,
				DotNormal3,
				DotNormal4,
				DotNormal5,
				DotSame,
				DotObstacle,
				DotOpposite,
				DotDesignated,
				DotFirst
		}

		//gridspritelibrary
	
		private enum GridTypeSprite
		{
				/// <summary>
				/// GridNormal1 to GridNormal5 are indexes 0 to 4, the range that UpdateGrid draws a
				/// random plain cell sprite from.
				/// </summary>
				GridNormal1=0,
				GridNormal2=1,
				GridNormal3=2,
				GridNormal4=3,
				GridNormal5=4,
				GridBlock,
				GridDesignated,
				GridTeleport,
				GridArrow
		}

		/// <summary>
		/// Labels and undo marks are added only when none exist yet, so running this pass again on
		/// the same board does not make duplicates.
		/// </summary>
		public void UpdateDotUI ()
		{
				dotFont = GameManager.instance.dotFont;
				boardTransform = transform.Find ("Board");

				for (int i = 0; i < boardTransform.childCount; i++) {
						//update every square
						gridTransform = boardTransform.GetChild (i);

						if (gridTransform.childCount > 0) { //means the grid has a content

								Grid gridComp = gridTransform.GetComponent<Grid> ();

								blockTransform = gridTransform.GetChild (0);
								blockDotCount = gridComp.blockdotCount;
					
					
								UISprite bgSpriteComp = blockTransform.GetComponent<UISprite> ();


				
								// Reset for each cell, so the first dot-like child of this block
								// works out its sprite again.
								hasNewSprite = false;

								// Destroying a child inside this index loop shifts later children
								// down, so the index steps back and the next child is read at it.
								for (int j = 0; j < blockTransform.childCount; j++) {

										if (blockTransform.GetChild (j).name.Contains ("Shadow")) {

												GameObject shadowObject = blockTransform.GetChild (j).gameObject;
												if (shadowObject) {
														DestroyImmediate (shadowObject);
														j--;
														continue;
												}
										}

										// Children whose names contain "Dot" or "Obstacle" are the
										// dot sprites. Their template and shadow children are
										// destroyed first, so decorations left from an earlier
										// layout do not remain.
										if (blockTransform.GetChild (j).name.Contains ("Dot") || blockTransform.GetChild (j).name.Contains ("Obstacle")) {

												UISprite gridSpriteComp = blockTransform.GetChild (j).GetComponent<UISprite> ();

												Transform templateXChild = gridSpriteComp.transform.FindChild ("templateX(Clone)");
												Transform templatePoringChild = gridSpriteComp.transform.FindChild ("templatePoring(Clone)");
												Transform templateObstacleChild = gridSpriteComp.transform.FindChild ("templateObstacle(Clone)");
												Transform shadowChild=gridSpriteComp.transform.FindChild("Shadow(Clone)");

												if (templateXChild) {
						
														DestroyImmediate (templateXChild.gameObject);
												}

												if (templatePoringChild) {
						
														DestroyImmediate (templatePoringChild.gameObject);
												}

												if (templateObstacleChild) {
						
														DestroyImmediate (templateObstacleChild.gameObject);
												}

												if(shadowChild)
												{
													GameObject.DestroyImmediate (shadowChild.gameObject);
												}

												// Only the first dot-like child chooses the sprite.
												// The checks run from most to least specific:
												// "FirstBlock" also contains "Block", so the plain
												// Block case has to come last.
												if (!hasNewSprite) {
														

														//dot templates										
														if (bgSpriteComp.name.Contains ("FirstBlock")) {
								
																gridSpriteComp.spriteName = DotTypeSprite.DotFirst.ToString ();
																bgSpriteComp.spriteName = DotTypeSpriteBlank.DotFirst.ToString () + "Blank";
														} else if (bgSpriteComp.name.Contains ("PartnerSame")) {
								
																gridSpriteComp.spriteName = DotTypeSprite.DotSame.ToString ();
																bgSpriteComp.spriteName = DotTypeSpriteBlank.DotSame.ToString () + "Blank";
														} else if (bgSpriteComp.name.Contains ("PartnerOpp")) {
								
																gridSpriteComp.spriteName = DotTypeSprite.DotOpposite.ToString ();
																bgSpriteComp.spriteName = DotTypeSpriteBlank.DotOpposite.ToString () + "Blank";
														} else if (bgSpriteComp.name.Contains ("Obstacle")) {

																// The "!" count label is made only when it is
																// missing, so a rerun keeps a single label; the
																// lookup below finds either the new label or the
																// existing one.
																if (!bgSpriteComp.transform.FindChild ("CountLbl(Clone)")) {
							
																		GameObject countLabel = Instantiate (Resources.Load ("Prefabs/Ingame/Normal/CountLbl")) as GameObject;
																		countLabel.transform.parent = bgSpriteComp.transform;
																		countLabel.transform.localPosition = Vector3.zero;
																		countLabel.transform.localScale = Vector3.one;
																		UILabel labelComp = countLabel.GetComponent<UILabel> ();
																		labelComp.text = "!";
																		labelComp.trueTypeFont = dotFont;
																		labelComp.fontSize = 40;
																		labelComp.effectStyle = UILabel.Effect.None;
																		labelComp.color = new Color (1, 0.88f, 0.82f, 1);
				
																}

																gridSpriteComp.spriteName = DotTypeSprite.DotObstacle.ToString ();
																bgSpriteComp.spriteName = DotTypeSpriteBlank.DotObstacle.ToString () + "Blank";
																DotController dotObstacleComp = bgSpriteComp.GetComponent<DotController> ();
																dotObstacleComp.dotCountLabel = bgSpriteComp.transform.FindChild ("CountLbl(Clone)").gameObject;
					
														} else if (bgSpriteComp.name.Contains ("Designated")) {
								
																gridSpriteComp.spriteName = DotTypeSprite.DotDesignated.ToString ();
																bgSpriteComp.spriteName = DotTypeSpriteBlank.DotDesignated.ToString () + "Blank";
														} else if (bgSpriteComp.name.Contains ("Block")) {

																// For example, a block named "Block3(Clone)" reduces
																// to "3", which gives the sprite "DotNormal3" and
																// the background "DotNormal3Blank".
																string blockNumber = bgSpriteComp.name.Replace ("Block", string.Empty);
																blockNumber = blockNumber.Replace ("(Clone)", string.Empty);
																gridSpriteComp.spriteName = "DotNormal" + blockNumber;
																bgSpriteComp.spriteName = gridSpriteComp.spriteName + "Blank";
					
														}

														// When the block's name matches none of the cases,
														// the dot keeps its current sprite name, and that
														// name is cached.
														cachedDotSprite = gridSpriteComp.spriteName;
				
												}

												hasNewSprite = true;
												// Every dot-like child gets the cached name,
												// including the ones that skipped the selection
												// above.
												gridSpriteComp.spriteName=cachedDotSprite;

												// MakePixelPerfect resizes each sprite to its atlas
												// size, so it has to run after the sprite name
												// changes.
												bgSpriteComp.MakePixelPerfect ();
						
						
												bgSpriteComp.alpha = 1;
												bgSpriteComp.color = Color.white;

												gridSpriteComp.MakePixelPerfect ();
										
												gridSpriteComp.alpha = 1;
												// This pass leaves every dot sprite inactive once it
												// has been restyled.
												gridSpriteComp.gameObject.SetActive(false);
										
												gridSpriteComp.color = Color.white;
										
												blockTransform.GetChild (j).transform.localPosition = Vector3.zero;
										
												//check if undomark exists
												Transform markChild=gridSpriteComp.transform.FindChild("Mark(Clone)");
												// An inactive undo mark is added under the dot only
												// when none exists, which keeps one mark per dot
												// across repeated passes.
												if(markChild==null)
												{
													GameObject undoMark = Instantiate (Resources.Load ("Prefabs/Ingame/Normal/Mark")) as GameObject;
													undoMark.transform.parent = gridSpriteComp.transform;
													undoMark.transform.localPosition = Vector3.zero;
													undoMark.transform.localScale = Vector3.one;
													undoMark.SetActive(false);
												}
										} 

										// A count label directly under the block gets the same
										// font settings as a newly made one but keeps its own text
										// and color.
										if (blockTransform.GetChild (j).name.Equals ("CountLbl(Clone)")) {

												UILabel labelComp = blockTransform.GetChild (j).GetComponent<UILabel> ();
												labelComp.trueTypeFont = dotFont;
												labelComp.fontSize = 40;
												labelComp.effectStyle = UILabel.Effect.None;
										}
					
					
					

										//update line renderer colors
										if (blockTransform.GetChild (j).name.Contains ("Line")) {
				
												// The material is named after the block's current
												// background sprite: "DotNormal3Blank" loads
												// "Materials/DotNormal3Line". A Line child reached
												// before the dot child sees the background name from
												// before this pass.
												UISprite blockSpriteComp = blockTransform.GetComponent<UISprite> ();
  
												string gridColor = blockSpriteComp.spriteName.Replace ("Blank", "Line");


												LineRenderer lineRendererComp = blockTransform.GetChild (j).GetComponent<LineRenderer> ();
												lineRendererComp.material = Resources.Load ("Materials/" + gridColor, typeof(Material)) as Material;
													

												lineRendererComp.SetWidth (0.01f, 0.01f);
										}

					
										//update undo sprite

										if (blockTransform.GetChild (j).name.Contains ("Undo")) {
						
												UISprite markSpriteComp = blockTransform.GetChild (j).GetComponent<UISprite> ();
                      
												markSpriteComp.MakePixelPerfect ();
						
												markSpriteComp.color = Color.white;
					
										}
										//update partner icons
										if ((blockTransform.GetChild (j).name.Contains ("PartnerIconSame")) || (blockTransform.GetChild (j).name.Contains ("CountLblPartner"))) {
												// Same-partner icons and labels take the DotSame
												// sprite and opposite-partner ones below take
												// DotOpposite; each is then resized to its atlas
												// size.
												Debug.Log("name:"+blockTransform.GetChild (j).name);
												UISprite gridSpriteComp = blockTransform.GetChild (j).GetComponent<UISprite> ();
												gridSpriteComp.spriteName = DotTypeSprite.DotSame.ToString ();//set this sprite to appropriate sprite
												gridSpriteComp.MakePixelPerfect ();
										}

										if ((blockTransform.GetChild (j).name.Contains ("PartnerIconOpp")) || (blockTransform.GetChild (j).name.Contains ("CountLblOpp"))) {
										Debug.Log("name:"+blockTransform.GetChild (j).name);
												UISprite gridSpriteComp = blockTransform.GetChild (j).GetComponent<UISprite> ();
												gridSpriteComp.spriteName = DotTypeSprite.DotOpposite.ToString ();//set this sprite to appropriate sprite
												gridSpriteComp.MakePixelPerfect ();
										}


								}
								// Runs once for each occupied cell, after all children of its
								// block have been restyled.
								gridComp.UpdateGridContentUI ();

								
						} 
				}


		}

		/// <summary>
		/// Sets each cell's look from its Grid's childName and records that value in
		/// cachedChildName. For occupied cells the Grid is enabled only while the branch runs.
		/// </summary>
		public void UpdateGrid ()
		{

				boardTransform = transform.Find ("Board");

				for (int i = 0; i < boardTransform.childCount; i++) {

						gridTransform = boardTransform.GetChild (i);

						if (gridTransform.childCount > 0) {


								Transform gridSprite = gridTransform.GetChild (0);//for sprites, it is 0, for mark it is 1
						
								Transform shadowChild=gridTransform.FindChild("Shadow(Clone)");

								Grid gridComp = gridTransform.GetComponent<Grid> ();

								gridComp.enabled = true;


								// This is the same transform as gridSprite; rotations below are
								// applied through it.
								blockTransform = gridTransform.GetChild (0);
								// The cell's own UISprite is destroyed just below, and every
								// branch after that styles the first child's sprite instead.
								UISprite bgSpriteComp = gridComp.GetComponent<UISprite> ();
								UISprite gridSpriteComp = gridSprite.GetComponent<UISprite> ();
								//get the sprite component from background

								DestroyImmediate (bgSpriteComp);
					
								//dotcontent
								GridContent childContent = gridSprite.GetComponent<GridContent> ();


								if (childContent) {
										Debug.Log (childContent.gridContent);
								}

								// One branch at most runs per cell; a childName with no branch
								// leaves the child sprite as it was.
								if (gridComp.childName == GridChild.AVAILABLE) {

					
										string[] gridString = System.Enum.GetNames (typeof(GridTypeSprite));
					
										gridSpriteComp.name = "GridAvailable";
										// Random.Range with int bounds leaves out the upper bound,
										// so indexes 0 to 4 pick GridNormal1 to GridNormal5, and a
										// plain cell may look different on each pass.
										gridSpriteComp.spriteName = gridString [Random.Range (0, 5)];
										gridSpriteComp.MakePixelPerfect ();
										gridSpriteComp.alpha = 1;
										gridComp.cachedChildName = GridChild.AVAILABLE;
								}


								else if (gridComp.childName == GridChild.DESIGNATED_CELL) {

					
					
					
										Debug.Log ("designated cell called");
										gridSpriteComp.name = "GridDesignated";
										gridSpriteComp.spriteName = GridTypeSprite.GridDesignated.ToString ();
										gridSpriteComp.MakePixelPerfect ();
										gridSpriteComp.alpha = 1;
										gridComp.cachedChildName = GridChild.DESIGNATED_CELL;
								}


								else if (gridComp.childName == GridChild.ARROW) {


										GridContent gridContentComp = gridSprite.GetComponent<GridContent> ();
										gridSpriteComp.spriteName = GridTypeSprite.GridArrow.ToString ();
										gridSpriteComp.alpha = 1;
										gridSpriteComp.MakePixelPerfect ();
					
										gridSpriteComp.color = Color.white;
										gridSpriteComp.flip = UISprite.Flip.Nothing;
										gridComp.cachedChildName = GridChild.ARROW;

					
										// Z rotation in degrees: UP gives 0, RIGHT -90, DOWN 180
										// and LEFT 90. Any other direction keeps the current
										// rotation.
										if (gridContentComp.arrowDirection == Swipe.RIGHT) {

												blockTransform.eulerAngles = Vector3.forward * -90f;
										} else if (gridContentComp.arrowDirection == Swipe.DOWN) {

												blockTransform.eulerAngles = Vector3.forward * 180;
										} else if (gridContentComp.arrowDirection == Swipe.LEFT) {

												blockTransform.eulerAngles = Vector3.forward * 90;
										} else if (gridContentComp.arrowDirection == Swipe.UP) {

												blockTransform.eulerAngles = Vector3.zero;
										}

										Debug.Log (gridSpriteComp.spriteName);

								}

								else if (gridComp.childName == GridChild.BLOCKING_CELL) {
							

										gridSpriteComp.spriteName = GridTypeSprite.GridBlock.ToString ();
										gridSpriteComp.MakePixelPerfect ();
										gridSpriteComp.alpha = 1;
										gridSpriteComp.color = Color.white;
										gridSpriteComp.gameObject.name = GridTypeSprite.GridBlock.ToString ();
										gridComp.cachedChildName = GridChild.BLOCKING_CELL;

										Debug.Log ("BLOCKING CELL!!!");
								}

								else if (gridComp.childName == GridChild.TELEPORT) {

										// A teleport cell drops its shadow child before it is
										// restyled.
										if(shadowChild!=null)
										{
											DestroyImmediate(shadowChild.gameObject);
										}

					
										GridContent gridContentComp = gridSprite.GetComponent<GridContent> ();
										gridSpriteComp.spriteName = GridTypeSprite.GridTeleport.ToString ();
										gridSpriteComp.alpha = 1;
										gridSpriteComp.MakePixelPerfect ();
					
										gridSpriteComp.color = Color.white;
										gridSpriteComp.flip = UISprite.Flip.Nothing;
										gridComp.cachedChildName = GridChild.TELEPORT;
					
										// Teleports use a different mapping from arrows: UP -90,
										// DOWN 90, LEFT 0, and RIGHT 0 with a horizontal flip. The
										// flip was reset above, so only RIGHT ends up mirrored.
										if (gridContentComp.arrowDirection == Swipe.UP) {

												blockTransform.eulerAngles = Vector3.forward * -90f;
										} else if (gridContentComp.arrowDirection == Swipe.DOWN) {

												blockTransform.eulerAngles = Vector3.forward * 90;
										} else if (gridContentComp.arrowDirection == Swipe.RIGHT) {

												blockTransform.eulerAngles = Vector3.zero;
												gridSpriteComp.flip = UISprite.Flip.Horizontally;

										} else if (gridContentComp.arrowDirection == Swipe.LEFT) {

												blockTransform.eulerAngles = Vector3.zero;
										}
					
					

										// After restyling, the first child of the teleport sprite
										// is destroyed if one exists.
										if (blockTransform.childCount > 0) {

												DestroyImmediate (blockTransform.GetChild (0).gameObject);

					
										}
					

								} else if (gridComp.childName == GridChild.UNUSED) {

										Debug.Log ("UNUSED:" + gridComp.gameObject);
								}


								// Matches the enable above; the Grid ends each occupied-cell
								// update disabled.
								gridComp.enabled = false;

				
						} else {

								Grid gridComp = gridTransform.GetComponent<Grid> ();

								// An empty cell is restyled only when it is blocking, and it uses
								// the cell's own UISprite, because the destroy step above runs
								// only for occupied cells.
								if (gridComp.childName == GridChild.BLOCKING_CELL) {
							
										UISprite gridSpriteComp = gridComp.GetComponent<UISprite> ();
										gridSpriteComp.spriteName = GridTypeSprite.GridBlock.ToString ();
										gridSpriteComp.MakePixelPerfect ();
										gridSpriteComp.alpha = 1;
										gridSpriteComp.color = Color.white;

					
										gridComp.cachedChildName = GridChild.BLOCKING_CELL;
										Debug.Log ("BLOCKING CELL!!!");
								}

								Debug.Log ("no child:" + gridTransform.name + " parent:" + gridTransform.parent + " parent parent:" + gridTransform.parent.parent);
						}
			
				}	

		}




}
