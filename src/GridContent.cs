/*
 * Sits on each cell occupant, recording its kind, arrow direction and dot count, and adjusts its
 * count label and count sprite when Grid passes in display flags. On startup it gathers child Line
 * components into LineList; prefab lines and an undo marker can also be attached.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridContent : MonoBehaviour {
	
	public GridChild gridContent;
	public Swipe arrowDirection;
	public string letterRiddle;
	Grid _grid;
	GameObject line;
	public GameObject undo;
	public bool showCountOnly {get;set;}
	public bool showIconOnly {get;set;}
	public GameObject obstacleCountLbl;
	public GameObject partnerCountLbl;
	
	public Dictionary<GridChild, Color> ColorMapping = new Dictionary<GridChild, Color>();
	public List<Line> LineList = new List<Line>();
	public string clue = string.Empty;
	public int dotCount = 1;

	/// <summary>
	/// Start is called directly here and Unity calls it again later, so Start clears LineList first
	/// to avoid collecting each line twice.
	/// </summary>
	void Awake()
	{
        if (GameManager.instance.gameMode != GameMode.MY_PUZZLE || GameManager.instance.gameMode != GameMode.MULTIPLAYER)
        {
            Start();
        }
	}
	// Use this for initialization
	void Start () {
		LineList.Clear();
        // Lines are gathered only when the parent's name contains Grid, which matches the
        // Grid(row,col) names GridMaker assigns.
        if (transform.parent != null && transform.parent.name.Contains("Grid"))
        {

			for (int i = 0; i < transform.childCount; i++)
			{
				if(transform.GetChild(i).name.Contains("Line"))
				{
					LineList.Add(transform.GetChild(i).GetComponent<Line>());
				}
			}
        }
	}
	
	void CreateLines()
	{
		// _grid is never assigned, so this always returns here.
		if(_grid == null)
			return;
		int blockDotCount = _grid.blockdotCount;
		if(LineList.Count == 0)
		{
			// BLOCK occupants get one copy of the Line prefab for their count, so a count of 3
			// adds three Line3 objects; other kinds add one fixed prefab per dot.
			for (int i = 0; i < blockDotCount; i++)
			{
				if(gridContent == GridChild.BLOCK)
				{
					line = Instantiate(Resources.Load("Prefabs/Lines/Line" + blockDotCount)) as GameObject;
				}
				else if(gridContent == GridChild.PARTNER_OPP)
				{
					line = Instantiate(Resources.Load("Prefabs/Lines/LineOpposite")) as GameObject;
				}
				else if(gridContent == GridChild.PARTNER_SAME)
				{
					line = Instantiate(Resources.Load("Prefabs/Lines/LineSame")) as GameObject;
				}
				else if(gridContent == GridChild.FIRST_BLOCK)
				{
					line = Instantiate(Resources.Load("Prefabs/Lines/LineFirst")) as GameObject;
				}
				else if(gridContent == GridChild.OBSTACLE)
				{
					line = Instantiate(Resources.Load("Prefabs/Lines/LineObs")) as GameObject;
				}
				else if(gridContent == GridChild.DESIGNATED)
				{
					line = Instantiate(Resources.Load("Prefabs/Lines/LineDesignated")) as GameObject;
				}
				if(line != null)
				{
					LineList.Add(line.GetComponent<Line>());
					LineList[i].transform.parent = transform;
					LineList[i].transform.localPosition = Vector3.zero;
					LineList[i].transform.localScale = Vector3.one;
				}
			}
		}
	}
	
	/// <summary>
	/// Creates the undo marker once, 4.5 units above the occupant's centre; later calls keep the
	/// existing one.
	/// </summary>
	void CreateUndo()
	{
		if(undo == null)
		{
			undo = Instantiate(Resources.Load("Prefabs/Ingame/Normal/Undo", typeof(GameObject))) as GameObject;
			
			undo.transform.parent = transform;
			undo.transform.localScale = Vector3.one;
			undo.transform.localPosition = new Vector3(0,4.5f, 0);
		}
	}
	
	
	/// <summary>
	/// Only children whose names contain Count change: labels get GameManager's dot font at size
	/// 40. For partner kinds, showCountOnly shows the label and hides the sprite, otherwise the
	/// label is hidden and the sprite shown; other kinds keep their alpha.
	/// </summary>
	public void ChangeDotSprite()
	{

		for (int i=0; i< this.transform.childCount;i++)
		{
		
			if(this.transform.GetChild(i).name.Contains("Count"))
			{
				GameObject child = this.transform.GetChild(i).gameObject;	
				if(child.GetComponent<UILabel>()!= null)
				{
					UILabel countLabel = child.GetComponent<UILabel>();

					countLabel.trueTypeFont = GameObject.Find("GameManager").GetComponent<GameManager>().dotFont;
					countLabel.fontSize = 40;
					
					if(gridContent == GridChild.PARTNER_OPP
					   || gridContent == GridChild.PARTNER_SAME)
					{
						countLabel.alpha = 0;
						
						if(showCountOnly)
						{
							countLabel.alpha = 1;
						}
					}
				}
				
				if(child.GetComponent<UISprite>()!= null)
				{
					UISprite countSprite = child.GetComponent<UISprite>();
					
					if(gridContent == GridChild.PARTNER_OPP
					   || gridContent == GridChild.PARTNER_SAME)
					{
						countSprite.alpha = 1;
						
						if(showCountOnly)
						{
							countSprite.alpha = 0;
						}
					}
				}
			}
		}
	
		
	
	}
	

}
