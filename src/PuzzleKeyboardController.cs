/*
 * Runs a puzzle level driven by selection, clicks and drags. It builds the Puzzle model from the
 * serialized level, instantiates a renderer for it, and wires the renderer's grid, tile selector
 * and level-select events to the model. The player picks a tile from the selector, which hangs a
 * preview on the cursor, then clicks or drops it on a grid cell. A remove button switches grid
 * clicks to removing tiles. Model events flow back to the renderer, and the cursor glides to
 * whichever button gets selected.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//Controller class for on-pc controlled levels, allowing keyboard and gamepad input.

public class PuzzleKeyboardController : PuzzleLevelController
{
    [SerializeField] private PuzzleRenderer puzzleRendererPrefab;
    [SerializeField] private RectTransform cursorPrefab;
    [SerializeField] private LevelData level;
    [SerializeField] private float cursorMoveTime;
    [SerializeField] private AnimationCurve cursorMoveCurve;

    private PuzzleRenderer puzzleRenderer;
    private RectTransform cursor;
    private TileType heldTile;
    private bool removing;
    private Puzzle puzzle;
    private GameObject tilePreview;

    public override LevelData Level
    {
        set => level = value;
    }

    public override void Setup()
    {
        // InitPuzzle must run first because the renderer's Setup reads the new puzzle.
        InitPuzzle();

        puzzleRenderer = Instantiate(puzzleRendererPrefab);
        puzzleRenderer.Setup(puzzle, level.ViewScaleFactor);

        puzzle.TileSet += HandleTileSet;
        puzzle.TileRemoved += HandleTileRemoved;
        puzzle.ReserveChanged += HandleReserveChanged;

        puzzleRenderer.Grid.TileClicked += HandleGridTileClicked;
        puzzleRenderer.Grid.TileSelected += HandleButtonSelected;
        puzzleRenderer.Grid.TileDropped += HandleGridTileDropped;

        puzzleRenderer.TileSelector.TileReserveClicked += HandleTileReserveClicked;
        puzzleRenderer.TileSelector.TileReserveSelected += HandleButtonSelected;
        puzzleRenderer.TileSelector.TileReserveBeginDrag += HandleTileReserveBeginDrag;
        puzzleRenderer.TileSelector.TileReserveDragged += HandleTileReserveDrag;
        puzzleRenderer.TileSelector.TileReserveEndDrag += HandleTileReserveEndDrag;
        puzzleRenderer.TileSelector.RemoveClicked += HandleRemoveClicked;

        cursor = Instantiate(cursorPrefab, puzzleRenderer.transform);

        puzzleRenderer.LevelSelectClicked += OnLevelSelectClicked;
        puzzleRenderer.LevelSelectSelected += HandleButtonSelected;

        // JumpToSelector waits one frame before focusing the selector, giving the newly built UI a
        // frame first.
        StartCoroutine(JumpToSelector());

        heldTile = TileType.None;
    }
    
    private void InitPuzzle()
    {
        // Vector2Int x becomes the row and y the column.
        var stars = level.Stars.Select(((Vector2Int v) => new GridPos(v.x, v.y)));
        var obstacles = level.Obstacles.Select((Vector2Int v) => new GridPos(v.x, v.y));
        var reserves = level.TileReserves.Select((d) => new TileReserve(d.Type, d.Amount));
        puzzle = new Puzzle(level.GridRows, level.GridColumns, level.StartRow, level.GoalRow, stars, obstacles, level.StartOrientation, level.GoalOrientation, reserves, level.TileStyle);
        puzzle.LevelComplete += HandleLevelComplete;
    }

    private void HandleGridTileClicked(GridPos p)
    {
        // Remove mode stays on after a removal, so further clicks keep clearing cells until a
        // reserve tile is picked.
        if(removing)
        {
            puzzle.RemoveTile(p);
            return;
        }

        if (heldTile == TileType.None)
            return;

        // If placement fails, the held tile and its preview remain, so another cell can be tried.
        if (!puzzle.SetTile(heldTile, p))
            return;

        puzzleRenderer.TileSelector.SetReserve(heldTile, puzzle.Reserves[heldTile].Amount);
        Destroy(tilePreview);

        heldTile = TileType.None;
    }

    private void HandleGridTileDropped(GridPos p)
    {
        // Unlike a click, a drop leaves destroying the preview to HandleTileReserveEndDrag.
        if (!puzzle.SetTile(heldTile, p))
            return;

        puzzleRenderer.TileSelector.SetReserve(heldTile, puzzle.Reserves[heldTile].Amount);
        
        heldTile = TileType.None;
    }


    private void HandleTileReserveClicked(TileType type)
    {
        removing = false;
        heldTile = type;

        // CreatePreview destroys any earlier preview, so a new pick replaces the old one. Sibling
        // index 0 puts the preview first among the cursor's children, so they draw over it.
        tilePreview = puzzleRenderer.CreatePreview(type);
        tilePreview.transform.SetParent(cursor.transform);
        tilePreview.transform.SetSiblingIndex(0);
        tilePreview.transform.localPosition = Vector3.zero;
    }

    private void HandleTileReserveBeginDrag(TileType type)
    {
        removing = false;
        heldTile = type;

        tilePreview = puzzleRenderer.CreatePreview(type);
        tilePreview.transform.SetParent(puzzleRenderer.transform);
    }

    private void HandleTileReserveDrag(Vector3 pos)
    {
        if(tilePreview == null) return;

        // The preview follows Input.mousePosition; the passed position is not used.
        tilePreview.transform.position = Input.mousePosition;
        Debug.Log("Dragging from tile reserve");
    }

    private void HandleTileReserveEndDrag()
    {
        Destroy(tilePreview);
        heldTile = TileType.None;
    }

    private void HandleRemoveClicked()
    {
        removing = true;
    }

    private void HandleButtonSelected(Vector3 position)
    {

        // Each selection starts its own glide toward that button's position.
        StartCoroutine(MoveCursor(position));
    }

    private void HandleTileSet(GridPos position, TileType type)
    {
        puzzleRenderer.Grid.SetTile(position, type);
    }

    private void HandleTileRemoved(GridPos position)
    {
        puzzleRenderer.Grid.SetTile(position, TileType.None);
    }

    private void HandleReserveChanged(TileType type, int amount)
    {
        puzzleRenderer.TileSelector.SetReserve(type, amount);
    }

    private void HandleLevelComplete(int stars)
    {
        OnLevelComplete(stars);
    }

    private IEnumerator JumpToSelector()
    {
        yield return null;
        puzzleRenderer.TileSelector.JumpTo();
    }

    /// <summary>
    /// Eases the cursor from where it is to the target over cursorMoveTime using the curve. With
    /// cursorMoveTime 0.2, after 0.1 s the raw fraction is 0.5 before the curve maps it. A zero or
    /// negative time skips the loop and snaps at once.
    /// </summary>
    private IEnumerator MoveCursor(Vector3 to)
    {
        float timer = 0;
        Vector3 from = cursor.transform.position;

        while(timer < cursorMoveTime)
        {
            float p = timer / cursorMoveTime;
            p = cursorMoveCurve.Evaluate(p);

            Vector3 current = Vector3.Lerp(from, to, p);

            cursor.transform.position = current;
            timer += Time.deltaTime;
            yield return null;
        }
        // Snapping at the end closes any gap left by the last frame's step.
        cursor.transform.position = to;
    }

    private void OnDestroy()
    {
        // The renderer was instantiated on its own, not as a child of this object, so it is
        // destroyed here explicitly.
        if (puzzleRenderer != null)
        {
            Destroy(puzzleRenderer.gameObject);
        }
    }
}
