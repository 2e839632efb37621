/*
 * Shows a popup of puzzle items for a grid cell and passes the picked item to a caller through a
 * callback. CreatePopUp instantiates the panel and calls InitPopUp, which stores the callback,
 * subscribes click handlers, hides the panel and records its layout. ShowPopUp places the panel
 * beside a grid position and activates one of six sub-popups chosen by GridChild. An item click
 * hands the callback a fresh clone, the close button hands it null, and an outside click only
 * hides the panel.
 */
using System;
using UnityEngine;

public class PuzzelItemPanelController : MonoBehaviour
{
    public PuzzleDragDropItem[] teleportItems;
    public PuzzleDragDropItem[] blockItems;
    public PuzzleDragDropItem[] arrowItems;

    public PuzzleDragDropItem[] partnerOppositeItems;
    public PuzzleDragDropItem[] partnerSameItems;
    public PuzzleDragDropItem[] firstBlockItems;

    public GameObject[] popUps;
    public GameObject contents;

    public GameObject buttonContainer;
    public GameObject arrow;
    public GameObject popupBG;
    public GameObject btnClose;
    public GameObject btnOutside;

    private PuzzleDragDropItem[] _activeItems;

    /// <summary>
    /// Set in InitPopUp, so InitPopUp must run before any show or click that invokes it.
    /// </summary>
    private Action<GameObject> _cb;

    /// <summary>
    /// Captured once in InitPopUp so SetContentPosition can restore them before each horizontal
    /// offset.
    /// </summary>
    private Vector3 originalBgPosition;
    private Vector3 originalCloseButtonPosition;
    private Vector3 originalItemsPosition;

    /// <summary>
    /// A null parentObj falls back to the object named GameUI, which must then exist; the instance
    /// gets unit local scale and is initialized with cb before being returned.
    /// </summary>
    public static GameObject CreatePopUp(Action<GameObject> cb, GameObject parentObj = null)
    {
        if (parentObj == null)
        {
            parentObj = GameObject.Find("GameUI");
        }

        GameObject prefab = Resources.Load("Prefabs/GUI/PuzzleItemPanel") as GameObject;
        GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

        go.transform.parent = parentObj.transform;
        go.transform.localScale = Vector3.one;

        PuzzelItemPanelController controller = go.GetComponent<PuzzelItemPanelController>();
        controller.InitPopUp(cb);
        return go;
    }

    public void InitPopUp(Action<GameObject> cb)
    {
        _cb = cb;

        contents.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

        // Each call adds another handler per item, so calling InitPopUp twice would run
        // ButtonClicked twice per click.
        AddListener(blockItems, true);
        AddListener(arrowItems, true);
        AddListener(teleportItems, true);

        AddListener(partnerOppositeItems, true);
        AddListener(partnerSameItems, true);
        AddListener(firstBlockItems, true);

        UIEventListener.Get(btnClose).onClick += ButtonCloseClicked;
        UIEventListener.Get(btnOutside).onClick += ButtonOutsideClicked;

        HidePopUp();

        originalBgPosition = popupBG.transform.localPosition;
        originalCloseButtonPosition = btnClose.transform.localPosition;
        originalItemsPosition = buttonContainer.transform.localPosition;
    }

    /// <summary>
    /// With addListener true it refreshes each item, switches it off through EnableItem(false,
    /// false) and subscribes ButtonClicked; with false it only unsubscribes, as OnDestroy does.
    /// </summary>
    private void AddListener(PuzzleDragDropItem[] items, bool addListener)
    {
        foreach (PuzzleDragDropItem item in items)
        {
            if (addListener)
            {
                item.UpdateUI();
                item.EnableItem(false, false);
                UIEventListener.Get(item.gameObject).onClick += ButtonClicked;
            }
            else
            {
                UIEventListener.Get(item.gameObject).onClick -= ButtonClicked;
            }
        }
    }

    /// <summary>
    /// Hiding first leaves only the sub-popup picked by EnablePopUp active. With initialBlock the
    /// callback at once gets a clone of the chosen set's first item while the panel stays open;
    /// _activeItems is null until some childName has matched.
    /// </summary>
    public void ShowPopUp(GridChild childName, Vector3 gridPosition, bool initialBlock)
    {
        HidePopUp();

        SetContentPosition(gridPosition);

        EnablePopUp(childName);        

        if (initialBlock)
        {
            _cb(CloneObject(_activeItems[0].gameObject));
        }
    }

    private void SetContentPosition(Vector3 gridPosition)
    {
        contents.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

        gameObject.SetActive(true);

        iTween.Stop(contents);

        iTween.PunchScale(contents, iTween.Hash("amount", new Vector3(0.3f, 0.3f, 0.3f), "time", 1f, "islocal", true, "delay", 0.05f));

        Vector3 contentsPosition = contents.transform.position;
        // Contents sit 0.2 world units below the cell and the arrow takes its x, e.g. grid (1.3,
        // 0.5) gives contents y 0.3 and arrow x 1.3.
        contentsPosition.y = gridPosition.y - 0.2f;
        contents.transform.position = contentsPosition;

        Vector3 arrowpos = arrow.transform.position;
        arrowpos.x = gridPosition.x;
        arrow.transform.position = arrowpos;

        // Restoring first keeps each show from adding its 70 or 80 to the previous shift.
        popupBG.transform.localPosition = originalBgPosition;
        btnClose.transform.localPosition = originalCloseButtonPosition;
        buttonContainer.transform.localPosition = originalItemsPosition;

        Vector3 bgPosition = popupBG.transform.localPosition;
        Vector3 closePosition = btnClose.transform.localPosition;
        Vector3 itemsPosition = buttonContainer.transform.localPosition;

        // Near the edges the panel body shifts inward while the arrow stays over the cell: arrow
        // local x -250 moves background, close button and items right by 70, 250 moves them left
        // by 80, and -200 to 200 leaves them unchanged.
        if (arrow.transform.localPosition.x < -200)
        {
            bgPosition.x += 70;
            closePosition.x += 70;
            itemsPosition.x += 70;
        }
        else if (arrow.transform.localPosition.x > 200)
        {
            bgPosition.x -= 80;
            closePosition.x -= 80;
            itemsPosition.x -= 80;
        }

        popupBG.transform.localPosition = bgPosition;
        btnClose.transform.localPosition = closePosition;
        buttonContainer.transform.localPosition = itemsPosition;
    }

    private void EnablePopUp(GridChild childName)
    {
        // Each GridChild maps to a fixed popUps index and item array, so popUps needs six entries
        // in this order; an unmatched value activates nothing and keeps the previous _activeItems.
        if (childName == GridChild.BLOCK)
        {
            popUps[0].SetActive(true);
            _activeItems = blockItems;
        }
        else if (childName == GridChild.ARROW)
        {
            popUps[1].SetActive(true);
            _activeItems = arrowItems;
        }
        else if (childName == GridChild.TELEPORT)
        {
            popUps[2].SetActive(true);
            _activeItems = teleportItems;
        }
        else if (childName == GridChild.PARTNER_OPP)
        {
            popUps[3].SetActive(true);
            _activeItems = partnerOppositeItems;
        }
        else if (childName == GridChild.PARTNER_SAME)
        {
            popUps[4].SetActive(true);
            _activeItems = partnerSameItems;
        }
        else if (childName == GridChild.FIRST_BLOCK)
        {
            popUps[5].SetActive(true);
            _activeItems = firstBlockItems;
        }
    }

    // ******************************  HIDE POPUP  ******************************
    public void HidePopUp()
    {
        gameObject.SetActive(false);

        foreach (GameObject go in popUps)
        {
            go.SetActive(false);
        }
    }

    // ******************************  ON CLICK  ******************************
    private void ButtonClicked(GameObject go)
    {
        _cb(CloneObject(go));
        HidePopUp();
    }

    private void ButtonCloseClicked(GameObject go)
    {
        static_audiomanager.getInstance.play_sfx(SFX.BUTTONS);
        // The callback receives null instead of a clone.
        _cb(null);
        HidePopUp();
    }

    private void ButtonOutsideClicked(GameObject go)
    {
        HidePopUp();
    }

    // ******************************  CLONE  ******************************
    private GameObject CloneObject(GameObject go)
    {
        // The clone goes under the panel's parent, so hiding the panel does not hide it; it copies
        // the source's local transform values relative to that new parent.
        GameObject clone = NGUITools.AddChild(transform.parent.gameObject, go);
        clone.transform.localPosition = go.transform.localPosition;
        clone.transform.localRotation = go.transform.localRotation;
        clone.transform.localScale = go.transform.localScale;
        clone.transform.name = "ClonedItem";

        // The source must carry PuzzleDragDropItem; unlike the disabled panel items, the clone is
        // re-initialized, enabled and flagged isButton.
        PuzzleDragDropItem item = clone.GetComponent<PuzzleDragDropItem>();
        item.InitItem();
        item.EnableItem(true, false);
        item.isButton = true;

        return clone;
    }

    // ******************************  ON DESTROY  ******************************
    private void OnDestroy()
    {
        AddListener(blockItems, false);
        AddListener(arrowItems, false);
        AddListener(teleportItems, false);

        AddListener(partnerOppositeItems, false);
        AddListener(partnerSameItems, false);
        AddListener(firstBlockItems, false);

        UIEventListener.Get(btnClose).onClick -= ButtonCloseClicked;
        UIEventListener.Get(btnOutside).onClick -= ButtonOutsideClicked;
    }
}
