/*
 * Represents one board cell: it records what occupies the cell as a GridChild value, builds that
 * occupant from prefabs under Resources, and answers the game's questions about the cell.
 * GridMaker instantiates cells, sets childName, arrowDirection and blockdotCount, then calls
 * CreateChild; on Start the cell reads its kind back from the first child's GridContent. Most
 * methods look only at child 0, so a cell is treated as holding one occupant.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid : MonoBehaviour {

	UISprite gridSprite;
	GameObject dotCountLbl;
	public int blockdotCount = 1;
	public string clue = string.Empty;

	/// <summary>
	/// Each Grid overwrites this in Awake, so it refers to whichever cell woke last.
	/// </summary>
	public static Grid instance;

	public int rowIndex;
	public int columnIndex;
	/// <summary>
	/// Kind of occupant; drives every switch below and is read by GridMaker when it sorts cells
	/// into its lists.
	/// </summary>
	public GridChild childName;
	public Swipe arrowDirection;
	public bool showIconOnly;
	public bool showCountOnly;
	public GridChild cachedChildName;

	//============== GRID FOR GAME
	Block block;

	void Awake()
	{
		instance = this;
	}
	// Use this for initialization
	void Start () {
		Init();
		SetColorMapping();

	}

	/// <summary>
	/// SetChildName must run before the cache and the BLOCK check, since both read childName. The
	/// Block component is fetched only for BLOCK cells, so HasAvailableSlot relies on the cell
	/// being a BLOCK at Init time.
	/// </summary>
	public void Init()
	{

		SetChildName();
		cachedChildName = childName;
		if(childName == GridChild.BLOCK)
			block = gameObject.transform.GetChild(0).gameObject.GetComponent<Block>();
	}

	Dictionary<GridChild, Color> ColorMapping = new Dictionary<GridChild, Color>();
	/// <summary>
	/// Caches the cell's UISprite and, for AVAILABLE cells with exactly one child, drops that child
	/// 5 units; the inner test excludes DESIGNATED_CELL again, so that kind changes nothing.
	/// </summary>
	void SetColorMapping()
	{
		gridSprite = GetComponent<UISprite>();
		if(childName == GridChild.AVAILABLE || childName == GridChild.DESIGNATED_CELL )
		{
			if(transform.childCount == 1 && childName != GridChild.DESIGNATED_CELL)
			{
				transform.GetChild(0).localPosition = new Vector3(0, -5);
			}
		}
	}

	/// <summary>
	/// With no children, or a first child lacking GridContent, childName keeps its current value.
	/// </summary>
	public void SetChildName()
	{
		if(transform.childCount > 0)
		{
			if(transform.GetChild(0).gameObject.GetComponent<GridContent>() == null)

			{
				return;
			}

			childName = transform.GetChild(0).gameObject.GetComponent<GridContent>().gridContent;
		}

	}

	public void ResetChildName()
	{
		childName = cachedChildName;
	}

	/// <summary>
	/// For ARROW and TELEPORT cells the direction is refreshed from the child's GridContent and
	/// stored; for other kinds the last stored value is returned.
	/// </summary>
	public Swipe GetArrowDirection()
	{
		if (childName == GridChild.ARROW || childName == GridChild.TELEPORT)
			arrowDirection = transform.GetChild(0).gameObject.GetComponent<GridContent>().arrowDirection;
		return arrowDirection;
	}

	/// <summary>
	/// Plain, dot, arrow, teleport, blocking, designated and wormhole cells count as empty;
	/// occupied kinds and any other value return false.
	/// </summary>
	public bool IsEmptyGrid()
	{
		bool emptyGrid = false;
		switch (childName)
		{
			case GridChild.AVAILABLE:
			case GridChild.NULL:
			case GridChild.DOT:
			case GridChild.ARROW:
			case GridChild.TELEPORT:
			case GridChild.BLOCKING_CELL:
			case GridChild.DESIGNATED_CELL:
			case GridChild.WORMHOLE_CELL:
				emptyGrid = true;
				break;
			case GridChild.BLOCK:
			case GridChild.OBSTACLE:
			case GridChild.PARTNER_OPP:
			case GridChild.PARTNER_SAME:
			case GridChild.FIRST_BLOCK:
			case GridChild.DESIGNATED:
			case GridChild.COVER_DOT:
			default:
				emptyGrid = false;
				break;
		}

		return emptyGrid;
	}

	/// <summary>
	/// Only BLOCK, DOT, ARROW, DESIGNATED_CELL and WORMHOLE_CELL allow a swipe; every other value
	/// falls to false.
	/// </summary>
	public bool CanSwipe()
	{
		bool canSwipe = false;

		switch (childName)
		{
			case GridChild.BLOCK:
			case GridChild.DOT:
			case GridChild.ARROW:
			case GridChild.DESIGNATED_CELL:
			case GridChild.WORMHOLE_CELL:
				canSwipe = true;
				break;
			
			
			case GridChild.AVAILABLE:
			
			case GridChild.OBSTACLE:
			case GridChild.PARTNER_OPP:
			case GridChild.PARTNER_SAME:
			case GridChild.FIRST_BLOCK:
			case GridChild.DESIGNATED:
			case GridChild.COVER_DOT:
			default:
				canSwipe = false;
				break;

		}
			return canSwipe;
	}

	/// <summary>
	/// Besides answering, this sets GridMaker.instance.targetBlock to this cell's block when its
	/// dot list is non-empty, so callers get the target as a side effect.
	/// </summary>
	public bool HasAvailableSlot()
	{
		if( block.dotList.Count > 0)
		{
			GridMaker.instance.targetBlock = block;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rebuilds the cell's visuals for childName, replacing any existing occupant; the sprite is
	/// fetched again because GridMaker calls this right after instantiating, before Start has
	/// cached it.
	/// </summary>
	public void CreateChild()
	{
		gridSprite = GetComponent<UISprite>();
		switch (childName)
		{
			case GridChild.BLOCK:
				gridSprite.enabled = false;
				CreateBlock("Prefabs/Ingame/Normal/Block");

				break;
			case GridChild.DOT:
				CreatePrefab("Reverse/Dot");
				break;
			case GridChild.AVAILABLE:

				DestroyChild();

				string[] availableSprites = {"GridNormal1", "GridNormal2", "GridNormal3", "GridNormal4", "GridNormal5"};
				// Setting a component's name renames its GameObject; GridMaker.SaveGridArray later
				// renames it again to Grid(row,col).
				gridSprite.name = "GridAvailable";
 				// Random.Range with ints excludes the upper bound, so the index runs 0 to 4 and
 				// all five sprites can be picked.
 				gridSprite.spriteName = availableSprites[Random.Range(0,5)];
				gridSprite.MakePixelPerfect();
				gridSprite.color = Color.white;
				gridSprite.alpha = 1;
				RefreshSprite(gridSprite);
				break;
			case GridChild.BLOCKING_CELL:
				DestroyChild();
				RefreshSprite(gridSprite);
				break;
			case GridChild.NULL:

				DestroyChild();


				gridSprite.enabled = false;
				break;
			case GridChild.OBSTACLE:
				CreatePrefab("Normal/Obstacle");
				break;
			case GridChild.ARROW:
				gridSprite.spriteName = "pin1";
				gridSprite.MakePixelPerfect();
				gridSprite.color = new Color(0.82f, 0.67f, 0.04f, 1f);
				// arrowDirection must already be set, as GridMaker does before calling
				// CreateChild, because it chooses the arrow prefab.
				CreateArrow(arrowDirection);
				break;
			case GridChild.TELEPORT:
				CreateTeleport(arrowDirection);
				break;
			case GridChild.PARTNER_OPP:
				gridSprite.enabled = false;
				RefreshSprite(gridSprite);
				CreatePartnerBlock("Opposite");
				break;
			case GridChild.PARTNER_SAME:
				gridSprite.enabled = false;
				RefreshSprite(gridSprite);
				CreatePartnerBlock("Same");
				break;
			case GridChild.FIRST_BLOCK:

				gridSprite.color = Color.white;
				RefreshSprite(gridSprite);
				CreateBlock("Prefabs/Ingame/Normal/FirstBlock");
				break;
			case GridChild.DESIGNATED_CELL:
				DestroyChild();
				gridSprite.spriteName = "diamond";
				gridSprite.SetDimensions(50, 50);
				RefreshSprite(gridSprite);
				CreateDiamondShadow();
				break;
			case GridChild.DESIGNATED:
				gridSprite.color = Color.white;
				gridSprite.enabled = false;
				RefreshSprite(gridSprite);
				CreateBlock("Prefabs/Ingame/Normal/Designated");
				break;
			case GridChild.WORMHOLE_CELL:
				DestroyChild();
				gridSprite.color = Color.white;
				gridSprite.spriteName = "wormhole";

				gridSprite.MakePixelPerfect();
				// Height follows the width, so setting width to 90 keeps the sprite's proportions.
				gridSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				gridSprite.width = 90;
				break;
			case GridChild.COVER_DOT:
				gridSprite.enabled = false;
				CreatePrefab("Normal/CoverDot");
				break;
		}
	}

	/// <summary>
	/// Toggling enabled runs OnDisable then OnEnable on the widget, making it pick up the new
	/// settings.
	/// </summary>
	void RefreshSprite(UISprite sprite)
	{
		sprite.enabled = false;
		sprite.enabled = true;
	}
	/// <summary>
	/// DestroyImmediate removes the child at once, so a prefab created right after becomes child 0
	/// and childCount is correct in the same frame. Only the first child is removed.
	/// </summary>
	void DestroyChild()
	{
		if(transform.childCount > 0)
			DestroyImmediate(transform.GetChild(0).gameObject);
	}

	/// <summary>
	/// blockdotCount picks the prefab variant: with a count of 3 the path becomes
	/// Prefabs/Ingame/Normal/Block3; counts outside 1 to 5 fall back to the 1 variant.
	/// </summary>
	void CreateBlock(string path)
	{
		if(transform.childCount > 0)
			DestroyChild();

		switch(blockdotCount)
		{
			case 1:
				path += "1";
				break;
			case 2:
				path += "2";
				break;
			case 3:
				path += "3";
				break;
			case 4:
				path += "4";
				break;
			case 5:
				path += "5";
				break;
			default:
				path += "1";
				break;

		}
		
		GameObject blockObject = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
        blockObject.transform.parent = transform;
		blockObject.transform.localPosition = Vector3.zero;
		blockObject.transform.localScale = Vector3.one;
		blockObject.SetActive (true);
	}
	
	/// <summary>
	/// Builds the path the same way as CreateBlock; for example partnerKind Opposite with a count
	/// of 2 loads Prefabs/Ingame/Normal/PartnerOpposite2.
	/// </summary>
	void CreatePartnerBlock(string partnerKind)
	{
		if(transform.childCount > 0)
			DestroyChild();

		GameObject partnerBlockObject;

		string path = "Prefabs/Ingame/Normal/Partner" + partnerKind;

		switch(blockdotCount)
		{
			case 1:
				path += "1";
				break;
			case 2:
				path += "2";
				break;
			case 3:
				path += "3";
				break;
			case 4:
				path += "4";
				break;
			case 5:
				path += "5";
				break;
			default:
				path += "1";
				break;
				
		}
		
		partnerBlockObject = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
		partnerBlockObject.SetActive (true);
		partnerBlockObject.transform.parent = transform;
		partnerBlockObject.transform.localPosition = Vector3.zero;
		partnerBlockObject.transform.localScale = Vector3.one;
		partnerBlockObject.SetActive (true);

	}
	void CreateShadow()
	{

		string path = "Normal/Shadow(Clone)";
		CreatePrefab(path);

	}
	void CreateDiamondShadow()
	{
		string path = "Normal/DiamondShadow";
		CreatePrefab(path);

	}
	void CreateArrow(Swipe direction)
	{
		string dirPath = "Normal/";
		switch(direction)
		{
		
		case Swipe.DOWN:
			dirPath+="ArrowDown";
			break;
		case Swipe.LEFT:
			dirPath+="ArrowLeft";
			break;
		case Swipe.RIGHT:
			dirPath+="ArrowRight";
			break;
		case Swipe.UP:
			dirPath+="ArrowUp";
			break;
	}
		CreatePrefab(dirPath);

	}

	void CreateTeleport(Swipe direction)
	{
		string dirPath = "Normal/";
		switch(direction)
		{
			
			case Swipe.DOWN:
				dirPath+="PortalDown";
				break;
			case Swipe.LEFT:
				dirPath+="PortalLeft";
				break;
			case Swipe.RIGHT:
				dirPath+="PortalRight";
				break;
			case Swipe.UP:
				dirPath+="PortalUp";
				break;
		}
		
		CreatePrefab(dirPath);

	}

	/// <summary>
	/// Takes a path relative to Prefabs/Ingame/, removes the current first child, then parents,
	/// scales and activates the new object.
	/// </summary>
	void CreatePrefab(string name)
	{
		DestroyChild();

		GameObject prefabObject = Instantiate(Resources.Load("Prefabs/Ingame/" + name, typeof(GameObject))) as GameObject;

		prefabObject.transform.parent = transform;
		prefabObject.transform.localScale = Vector3.one;
		if(!name.Contains("Arrow") || !name.Contains("Shadow"))
			prefabObject.transform.localPosition = Vector3.zero;
		prefabObject.SetActive(true);
		
	}

	/// <summary>
	/// For occupied kinds, turns off the occupant's collider and DotController when present,
	/// leaving it visible but not interactive; other kinds are untouched.
	/// </summary>
	public void RemoveInteraction()
	{
		if((childName == GridChild.BLOCK || childName == GridChild.OBSTACLE || childName == GridChild.PARTNER_OPP 
		    || childName == GridChild.PARTNER_SAME || childName == GridChild.FIRST_BLOCK || childName == GridChild.DESIGNATED ))
		    {
				 if(transform.GetChild(0).GetComponent<BoxCollider>()!=null)
					transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
				if(transform.GetChild(0).GetComponent<DotController>()!=null)
					transform.GetChild(0).GetComponent<DotController>().enabled = false;
			}
	}
	/// <summary>
	/// A shadow child gets its sprite and a 5-unit drop. For block-like kinds the display flags are
	/// copied to the occupant's GridContent and to each of its children named with Dot, and each
	/// redraws through ChangeDotSprite.
	/// </summary>
	public void UpdateGridContentUI()
	{
		if(transform.childCount > 0)
		{
			if(transform.GetChild(0).name.Contains("Shadow"))
			{

				UISprite shadow = transform.GetChild(0).GetComponent<UISprite>();
				shadow.spriteName = "pin0_shadow";
				shadow.MakePixelPerfect();
				shadow.transform.localPosition = new Vector3(0,-5,0);

			}
		}

		if(  (childName == GridChild.BLOCK || childName == GridChild.PARTNER_OPP || childName == GridChild.PARTNER_SAME || childName == GridChild.DESIGNATED ) )
		{

			transform.GetChild(0).GetComponent<GridContent>().showCountOnly = showCountOnly;
			transform.GetChild(0).GetComponent<GridContent>().showIconOnly = showIconOnly;
			transform.GetChild(0).GetComponent<GridContent>().ChangeDotSprite();
			foreach(Transform t in transform.GetChild(0))
			{
				if(t.name.Contains("Dot"))
				{

					t.GetComponent<GridContent>().showCountOnly = showCountOnly;
					t.GetComponent<GridContent>().showIconOnly = showIconOnly;
					t.GetComponent<GridContent>().ChangeDotSprite();
				}
			}
		}
	}
}
