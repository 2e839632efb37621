/*
 * Runs a screen of the player's puzzles, laid out as horizontal pages with one indicator ellipse
 * per page. OnStart creates the view, subscribes to its back and create buttons, registers global
 * event handlers, then builds the grid over two frames. Each update, the horizontal scroll offset
 * decides which ellipse is highlighted, and Escape acts as the back button. Selecting a puzzle or
 * pressing create writes the chosen size and index into CreatePuzzleManager before pushing the
 * preview or create state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.EpixCode.Util.Events;
using Puzzled;
using EventObject = Com.EpixCode.Util.Events.EpixEvents.EventObject;

public class YourPuzzleState : BasicGameState
{
    private YourPuzzleView _myView;
    private int pageIndex;
    private int cachedIndex;
    /// <summary>
    /// Last seen scroll clip offset x. It starts at 0, so no ellipse is highlighted until the
    /// scroll moves off 0.
    /// </summary>
    private float cachedClip;

    public YourPuzzleState ()
    {
    }

    public override void OnStart ()
    {        
        view = YourPuzzleView.Create ();
        // _myView must be set here, before AddGUIListeners subscribes to its events.
        _myView = view as YourPuzzleView;

        AddGUIListeners ();
        Init ();
        base.OnStart ();
    }

    void OnEnable ()
    {
        static_audiomanager.getInstance.StopIngameSFX ();
        static_audiomanager.getInstance.InterpolateBgmVolume (1f, .5f);
        // Invoke looks the method up by its name string, so renaming FadeOut breaks this call
        // silently.
        Invoke ("FadeOut", .7f);
    }

    private void FadeOut ()
    {
        GameManager.instance.FadeOut ();
    }

    public override void OnEnd ()
    {
        // Only the view listeners are removed here; the global event listeners are removed in
        // OnClickBack.
        RemoveGUIListeners ();
        base.OnEnd ();
    }

    public override void OnUpdate ()
    {
        UpdateEllipseColor ();
        if (Input.GetKeyDown (KeyCode.Escape))
        {
            // The GameObject argument is passed as null, since OnClickBack never reads it.
            OnClickBack (null);
        }
    }

    //View Listeners
    private void AddGUIListeners ()
    {
        _myView.onClickBack += OnClickBack;
        _myView.onClickCreate += OnClickCreate;
    }

    private void RemoveGUIListeners ()
    {
        _myView.onClickBack -= OnClickBack;
        _myView.onClickCreate -= OnClickCreate;

    }

    //Init

    private void Init ()
    {
        this.AddGlobalEventListener ("DRAG_HORIZONTAL_FINISHED", CenterChildHandler, 1);
        this.AddGlobalEventListener ("DRAGGING_HORIZONTAL", DisableCenterChildHandler, 1);
        this.AddGlobalEventListener ("PUZZLE_SELECTED", PuzzleSelectedHandler, 1);
        this.AddGlobalEventListener ("YOUR_PUZZLE_RESET_SCREEN", ResetScreenHandler, 1);
        this.AddGlobalEventListener ("PUZZLE_DELETED", PuzzleDeleteHandler, 1);
        
        StartCoroutine (InitInstance ());
    }

    IEnumerator InitInstance ()
    {
        // Each yield waits one frame: the grid and ellipses are built a frame after start, and the
        // refresh and centering run a frame after that.
        yield return null;
        _myView.CreatePuzzleGrid ();
        _myView.RepositionEllipse ();
        yield return null;
        _myView.RefreshView ();
        _myView.EnableCenter ();
    }

    private void OnClickBack (GameObject go)
    {
        RemoveGlobalListeners ();
        static_audiomanager.getInstance.PlayBtnSound ();
        CreatePuzzleManager.instance.selectedRow = 3;
        stateManager.PopState ();
    }

    private void OnClickCreate (GameObject go)
    {
        static_audiomanager.getInstance.PlayBtnSound ();
        // Row and column are both the page index plus 3, so page 2 gives 5 and 5.
        CreatePuzzleManager.instance.selectedRow = _myView.CurrentGridIndex + 3;
        CreatePuzzleManager.instance.selectedColumn = _myView.CurrentGridIndex + 3;
        CreatePuzzleManager.instance.editPuzzle = false;

        GameManager.instance.FadeIn (.5f);

        // The state push waits 0.5 s, the same length as the FadeIn above.
        Invoke ("LoadCreatePuzzle", .5f);
    }

    void LoadCreatePuzzle ()
    {
        MonoSingleton<Game>.instance.PushState (GameStateType.CREATE_PUZZLE, true);
    }

    //Remove Event Listeners
    private void RemoveGlobalListeners ()
    {
        this.RemoveGlobalEventListener ("DRAG_HORIZONTAL_FINISHED", CenterChildHandler);
        this.RemoveGlobalEventListener ("DRAGGING_HORIZONTAL", DisableCenterChildHandler);
        this.RemoveGlobalEventListener ("PUZZLE_SELECTED", PuzzleSelectedHandler);
        this.RemoveGlobalEventListener ("YOUR_PUZZLE_RESET_SCREEN", ResetScreenHandler);
        this.RemoveGlobalEventListener ("PUZZLE_DELETED", PuzzleDeleteHandler);
    }

    private void PuzzleSelectedHandler (EventObject eventObject)
    {
        // Params[1] is one-based and is stored zero-based below, so puzzle 1 previews index 0.
        int row = (int)eventObject.Params [0];
        int puzzleLocalIndex = (int)eventObject.Params [1];
        CreatePuzzleManager.instance.selectedRow = row;
        // The column is set to the row, so the selected size is always square.
        CreatePuzzleManager.instance.selectedColumn = row;
        CreatePuzzleManager.instance.puzzleToPreviewIndex = puzzleLocalIndex - 1;
        MonoSingleton<Game>.instance.PushState (GameStateType.PUZZLE_PREVIEW, true);
    }

    private void CenterChildHandler (EventObject eventObject)
    {
        _myView.EnableCenter ();
    }

    private void DisableCenterChildHandler (EventObject eventObject)
    {
        _myView.DisableCenter ();
    }

    private void ResetScreenHandler (EventObject eventObject)
    {
        _myView.ResetTable ();
    }

    private void PuzzleDeleteHandler (EventObject eventObject)
    {
        int column = (int)eventObject.Params [0];
        _myView.DeletePuzzle (column);
    }

    private void UpdateEllipseColor ()
    {
        if (_myView.EllipseList.Count == 0)
        {
            return;
        }

        // Nothing changes when there is no scroll view or its offset matches the one cached from
        // the last change.
        if (_myView.HorizontalScroll == null || cachedClip == _myView.HorizontalScroll.clipOffset.x)
        {
            return;
        }

        // Each page is 640 units wide, and the offset is clamped to the last page. With 3 ellipses
        // and an offset of 700, a rightward move gives ceil(700/640) = 2, while a leftward move
        // gives floor = 1.
        float clipPos = Mathf.Clamp (_myView.HorizontalScroll.clipOffset.x, 0, (_myView.EllipseList.Count - 1) * 640f);

        if (cachedClip < _myView.HorizontalScroll.clipOffset.x)
        {
            pageIndex = Mathf.CeilToInt (clipPos / 640f);
            cachedClip = _myView.HorizontalScroll.clipOffset.x;
            cachedIndex = pageIndex;
        }
        else if (cachedClip > _myView.HorizontalScroll.clipOffset.x)
        {
            pageIndex = Mathf.FloorToInt (clipPos / 640f);
            cachedClip = _myView.HorizontalScroll.clipOffset.x;
            cachedIndex = pageIndex;
        }        
        
        ResetEllipseColor ();

        // Color.white has an alpha of 1, which undoes the 0.3 dimming for the current page only.
        _myView.EllipseList [pageIndex].color = Color.white;
    }

    private void ResetEllipseColor ()
    {
        for (int i = 0; i < _myView.EllipseList.Count; i++)
        {
            _myView.EllipseList [i].alpha = .3f;
        }
    }

}
