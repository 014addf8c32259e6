/*
 * Drives one puzzle level in the Unity UI: it builds a Puzzle model and a PuzzleTileSelector from
 * the assigned LevelData, lays out tiles, stars, obstacles and cursors as UI objects, then turns
 * button input in Update into cursor moves, tile placement and tile removal. The model raises
 * events such as TileSet and CursorMoved, which this class answers by redrawing, so state lives in
 * the model and the drawing is rebuilt from it. The flags choosingTile, onMenu and
 * onTileSelectorActions decide which of grid, tile selector, action buttons or menu button
 * receives input. On completion it shows a result screen, stores stars, unlocks pieces and saves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PuzzleGridBehaviour : MonoBehaviour
{
    [SerializeField]
    private int tileSize;
    [SerializeField]
    private Vector2 gridSpacing;
    [SerializeField]
    private int selectorTileSize;
    [SerializeField]
    private int selectorSpacing;
    [SerializeField]
    private float starFadeAlpha = 0.5f;
    [SerializeField]
    private Transform gridRoot;
    [SerializeField]
    private TileRenderer tilePrefab;
    [SerializeField]
    private TileReserveRenderer tileReservePrefab;
    [SerializeField]
    private RectTransform tileSelectorRoot;
    [SerializeField]
    private Cursor gridCursor;
    [SerializeField]
    private Cursor tileSelectorCursor;
    [SerializeField]
    private Cursor menuCursor;
    [SerializeField]
    private LevelCompleteScreen levelCompleteScreenPrefab;
    [SerializeField]
    private RectTransform startTilePrefab;
    [SerializeField]
    private RectTransform endTilePrefab;
    [SerializeField]
    private RectTransform starPrefab;
    [SerializeField]
    private RectTransform obstaclePrefab;
    [SerializeField]
    private Transform starsContainer;
    [SerializeField]
    private Transform menuContainer;
    [SerializeField]
    private Button levelSelectButton;
    [SerializeField]
    private Button removeTileButtonPrefab;
    [SerializeField]
    private Button cancelTileButtonPrefab;
    /// <summary>
    /// Model of the grid; its events drive the redraw methods below.
    /// </summary>
    private Puzzle puzzleGrid;
    private PuzzleTileSelector tileSelector;
    /// <summary>
    /// True while the player is picking a reserve tile for the cell under the grid cursor; the grid
    /// cursor is hidden and vertical input is ignored.
    /// </summary>
    private bool choosingTile;
    /// <summary>
    /// One renderer per cell, indexed [row, col] in the same order as puzzleGrid.TileAt.
    /// </summary>
    private TileRenderer[,] tileGraphics;
    private TileReserveRenderer[] tileSelectorGraphics;
    /// <summary>
    /// Star image per cell, or null for cells without a star; filled by PlaceStars and used by
    /// DrawGrid to fade covered stars.
    /// </summary>
    private Image[,] stars;
    private TileConfig tileConfig;
    private LevelCompleteScreen levelCompleteScreen;
    /// <summary>
    /// True while input is on the level-select button to the right of the grid.
    /// </summary>
    private bool onMenu;
    /// <summary>
    /// True while input is on the remove or cancel buttons that follow the last reserve tile.
    /// </summary>
    private bool onTileSelectorActions;
    private EventSystem eventSystem;
    private Button tileSelectorRemoveButton;
    private Button tileSelectorCancelButton;
    /// <summary>
    /// Extra tile renderer that shows the selected reserve tile over the cursor cell while
    /// choosing.
    /// </summary>
    private TileRenderer tilePreview;

    private float lastHorAxis;
    private float lastVerAxis;

    /// <summary>
    /// Must be set before Start runs, as every setup step reads it.
    /// </summary>
    public LevelData Level { private get; set; }
    public int LevelNumber { get; set; }
    public Transform OverlayCanvas { get; set; }
    public bool NextLevelExists { get; set; }

    public event System.Action<int> onLevelComplete;
    public event System.Action onNextLevel;
    public event System.Action onLevelSelectReturn;

    /// <summary>
    /// The order matters: InitializePuzzleState creates puzzleGrid and tileSelector, which every
    /// later step reads, and InstantiateGrid allocates the stars array that PlaceStars fills and
    /// DrawGrid reads.
    /// </summary>
    void Start()
    {
        tileConfig = GetComponent<TileConfig>();
        InitializePuzzleState();
        InstantiateGrid();
        PlaceSpecialTiles();
        InstantiateTileSelector();
        PlaceStars();
        DrawObstacles();
        PlaceCursors();
        DrawGrid();
        DrawTileSelector();
        eventSystem = EventSystem.current;
        levelSelectButton.onClick.AddListener(() => onLevelSelectReturn());
    }

    void Update()
    {
        // Once the level-complete screen exists, grid input stops for good.
        if (levelCompleteScreen != null)
            return;

        // Right is ignored on the menu, since the menu sits at the right end.
        if (!onMenu && Input.GetButtonDown("HorizontalRight"))
        {
            if (choosingTile)
            {
                if (onTileSelectorActions)
                {
                    // From Remove, right moves to Cancel, which sits one slot after Remove at
                    // index Count + 1; from Cancel it does nothing.
                    if (eventSystem.currentSelectedGameObject == tileSelectorRemoveButton.gameObject)
                    {
                        eventSystem.SetSelectedGameObject(tileSelectorCancelButton.gameObject);
                        tileSelectorCursor.Move(SelectorToRectPosition(tileSelector.AvailableTiles.Count + 1));
                    }
                }
                else if (tileSelector.CursorPos >= tileSelector.AvailableTiles.Count - 1)
                {
                    MoveToTileSelectorActions();
                    tileSelectorCursor.Move(SelectorToRectPosition(tileSelector.AvailableTiles.Count));
                }
                else
                {
                    tileSelector.Next();
                    DrawTilePreview();
                }
            }
            else if (puzzleGrid.CursorPos.Col >= puzzleGrid.Cols - 1)
            {
                MoveToMenu();
                DrawTileSelector();
            }
            else
            {
                puzzleGrid.MoveCursor(Direction.East);
            }
        }
        else if (Input.GetButtonDown("HorizontalLeft"))
        {
            if (choosingTile)
            {
                if (onTileSelectorActions)
                {
                    // From Remove, left returns to the last reserve tile (index Count - 1); from
                    // Cancel it steps back to Remove.
                    if (eventSystem.currentSelectedGameObject == tileSelectorRemoveButton.gameObject)
                    {
                        MoveToTileSelector();
                        tileSelectorCursor.Move(SelectorToRectPosition(tileSelector.AvailableTiles.Count - 1));
                    }
                    else if (eventSystem.currentSelectedGameObject == tileSelectorCancelButton.gameObject)
                    {
                        eventSystem.SetSelectedGameObject(tileSelectorRemoveButton.gameObject);
                        tileSelectorCursor.Move(SelectorToRectPosition(tileSelector.AvailableTiles.Count));
                    }
                }
                else
                {
                    tileSelector.Previous();
                    DrawTilePreview();
                }
            }
            else if (onMenu)
            {
                MoveToGrid();
                DrawTileSelector();
            }
            else
            {
                puzzleGrid.MoveCursor(Direction.West);
            }
        }
        else if (Input.GetButtonDown("VerticalUp"))
        {
            if (!onMenu && !choosingTile)
                puzzleGrid.MoveCursor(Direction.North);
        }
        else if (Input.GetButtonDown("VerticalDown"))
        {
            if (!onMenu && !choosingTile)
                puzzleGrid.MoveCursor(Direction.South);
        }

        // Submit has three outcomes: on an action button it cancels choosing; in the grid it
        // enters choosing mode; while choosing it tries to place the selected tile.
        if (!onMenu && Input.GetButtonDown("Submit"))
        {
            if (onTileSelectorActions)
            {
                if (eventSystem.currentSelectedGameObject == tileSelectorCancelButton.gameObject
                    || eventSystem.currentSelectedGameObject == tileSelectorRemoveButton.gameObject)
                {
                    CancelTileSelection();
                }
            }
            else
            {
                // Read before SetTile so that a tile being replaced can be returned to its
                // reserve.
                TileType currentTile = puzzleGrid.TileAt(puzzleGrid.CursorPos.Row, puzzleGrid.CursorPos.Col);
                // The && chain runs left to right, so Choose is only called when the cell is not
                // an obstacle, and SetTile only when Choose succeeds. If any step fails,
                // choosingTile stays true and the player can pick again.
                if (choosingTile && !puzzleGrid.Obstacles.Contains(puzzleGrid.CursorPos)
                    && tileSelector.Choose()
                    && puzzleGrid.SetTile(tileSelector.SelectedTile, puzzleGrid.CursorPos))
                {
                    // Replacing a placed tile returns the old one to the selector, so the counts
                    // stay balanced.
                    if (currentTile != TileType.Empty)
                        tileSelector.Refill(currentTile);
                    choosingTile = false;
                }
                else if (!choosingTile)
                {
                    choosingTile = true;
                }
                // All three views are redrawn after every Submit, whether or not a tile was
                // placed.
                DrawGrid();
                DrawTileSelector();
                DrawTilePreview();
            }
        }
    }

    private void InitializePuzzleState()
    {
        // Level entries have x and y fields, which become GridPos row and column in that order.
        var cellStars = Level.Stars.Select(star => new GridPos(star.x, star.y));
        // With no obstacle list, null is passed to Puzzle instead of an empty sequence.
        var obstacles = Level.Obstacles?.Select(obstacle => new GridPos(obstacle.x, obstacle.y));
        // The puzzle and the selector each get their own Select over Level.TileReserves, so each
        // enumerates it separately and builds its own TileReserve objects.
        puzzleGrid = new Puzzle(Level.GridRows, Level.GridColumns, Level.StartRow, Level.GoalRow, cellStars, obstacles, Level.StartOrientation, Level.GoalOrientation, Level.TileReserves.Select(d => new TileReserve(d.Type, d.Amount)), Level.TileStyle);
        puzzleGrid.TileSet += OnGridTileSet;
        puzzleGrid.CursorMoved += OnGridCursorMoved;
        puzzleGrid.LogUpdated += OnLogUpdated;
        puzzleGrid.LevelComplete += OnLevelComplete;
        // The selector keeps the counts shown on screen; Refill hands tiles back to it when they
        // leave the grid.
        var selectorTiles = Level.TileReserves.Select(d => new TileReserve(d.Type, d.Amount));
        tileSelector = new PuzzleTileSelector(selectorTiles);
        tileSelector.CursorMoved += OnSelectorCursorMoved;
        tileSelector.TileConfirmed += OnSelectorTileConfirmed;
    }

    private void InstantiateGrid()
    {
        // The grid and the stars/obstacles layer are scaled alike, so positions from
        // GridToRectPosition line up in both.
        gridRoot.localScale = new Vector3(Level.ViewScaleFactor, Level.ViewScaleFactor, 1f);
        starsContainer.localScale = new Vector3(Level.ViewScaleFactor, Level.ViewScaleFactor, 1f);
        tileGraphics = new TileRenderer[puzzleGrid.Rows, puzzleGrid.Cols];
        stars = new Image[puzzleGrid.Rows, puzzleGrid.Cols];
        for (int i = 0; i < puzzleGrid.Rows; ++i)
        {
            for (int j = 0; j < puzzleGrid.Cols; ++j)
            {
                var tile = Instantiate(tilePrefab, gridRoot);
                tile.GetComponent<RectTransform>().anchoredPosition = GridToRectPosition(new GridPos(i, j));
                tileGraphics[i, j] = tile;
            }
        }
        // The preview is a spare renderer, not part of tileGraphics; it starts faded and at world
        // origin until a tile is being chosen.
        tilePreview = Instantiate(tilePrefab, gridRoot);
        tilePreview.transform.position = Vector2.zero;
        tilePreview.Fade(true);
    }

    private void InstantiateTileSelector()
    {
        tileSelectorGraphics = new TileReserveRenderer[tileSelector.AvailableTiles.Count];
        // Reserve slots are labelled A, B, C and so on by adding the slot index to 'A'.
        char letter = 'A';
        for (int i = 0; i < tileSelector.AvailableTiles.Count; ++i)
        {
            var tile = Instantiate(tileReservePrefab, tileSelectorRoot.transform);
            tile.GetComponent<RectTransform>().anchoredPosition = SelectorToRectPosition(i);
            tileSelectorGraphics[i] = tile;
            tile.IdText = string.Format("{0}", (char)(letter + i));
        }

        // Remove and Cancel take the two slots after the last reserve tile, indices Count and
        // Count + 1, which is why SelectorToRectPosition counts two extra slots.
        tileSelectorRemoveButton = Instantiate(removeTileButtonPrefab, tileSelectorRoot.transform);
        // Only Remove gets a click listener; Cancel is handled through Submit in Update.
        tileSelectorRemoveButton.onClick.AddListener(RemoveTile);
        tileSelectorRemoveButton.GetComponent<RectTransform>().anchoredPosition = SelectorToRectPosition(tileSelector.AvailableTiles.Count);
        tileSelectorCancelButton = Instantiate(cancelTileButtonPrefab, tileSelectorRoot.transform);
        tileSelectorCancelButton.GetComponent<RectTransform>().anchoredPosition = SelectorToRectPosition(tileSelector.AvailableTiles.Count + 1);
    }

    /// <summary>
    /// Repaints every cell from the model, fades any star whose cell holds a tile, then shows the
    /// grid cursor only when not choosing.
    /// </summary>
    private void DrawGrid()
    {
        for (int i = 0; i < tileGraphics.GetLength(0); ++i)
        {
            for (int j = 0; j < tileGraphics.GetLength(1); ++j)
            {
                TileType tile = puzzleGrid.TileAt(i, j);
                tileGraphics[i, j].Draw(tileConfig.GetSprite(tile), Level.TileStyle);
                if (stars[i, j] != null)
                {
                    var starColor = stars[i, j].color;
                    // A covered star drops to starFadeAlpha (0.5 by default) and a cleared one
                    // goes back to full opacity.
                    if (tile != TileType.Empty)
                        starColor.a = starFadeAlpha;
                    else
                        starColor.a = 1f;
                    stars[i, j].color = starColor;
                }
            }
        }

        if (!choosingTile)
        {
            gridCursor.Show();
            gridCursor.Move(GridToRectPosition(puzzleGrid.CursorPos));
        }
        else
        {
            gridCursor.Hide();
        }
    }

    /// <summary>
    /// Cursor visibility follows the mode: on the menu only menuCursor shows, in the grid only
    /// gridCursor, and while choosing both are left as they were.
    /// </summary>
    private void DrawTileSelector()
    {
        if (onMenu)
        {
            menuCursor.Show();
            gridCursor.Hide();
        }
        else if (!choosingTile)
        {
            menuCursor.Hide();
            gridCursor.Show();
        }

        for (int i = 0; i < tileSelector.AvailableTiles.Count; ++i)
        {
            var tile = tileSelector.AvailableTiles[i];
            tileSelectorGraphics[i].Draw(tileConfig.GetSprite(tile.Type), tile.Amount.ToString(), tileConfig.TileStyle);
            // Every slot is deselected first, so at most one slot, the one at CursorPos, ends up
            // selected.
            tileSelectorGraphics[i].Deselect();
            if (choosingTile && tileSelector.CursorPos == i)
                tileSelectorGraphics[i].Select();
        }

        if (choosingTile)
        {
            tileSelectorCursor.Show();
            tileSelectorCursor.Move(SelectorToRectPosition(tileSelector.CursorPos));
        }
        else
        {
            tileSelectorCursor.Hide();
        }
    }

    /// <summary>
    /// Puts the preview over the cursor cell with the selected tile's sprite; when not choosing, it
    /// is moved back to world origin.
    /// </summary>
    private void DrawTilePreview()
    {
        var position = GridToRectPosition(puzzleGrid.CursorPos);
        var type = tileSelector.SelectedTile;
        var rect = tilePreview.GetComponent<RectTransform>();
        rect.anchoredPosition = position;
        tilePreview.Draw(tileConfig.GetSprite(type), Level.TileStyle);
        if (!choosingTile)
            rect.transform.position = Vector3.zero;
    }

    /// <summary>
    /// Cursors are reparented without keeping world position, so the anchored positions from the
    /// layout helpers apply directly.
    /// </summary>
    private void PlaceCursors()
    {
        gridCursor.transform.SetParent(gridRoot, false);
        gridCursor.Snap(GridToRectPosition(puzzleGrid.CursorPos));

        tileSelectorCursor.transform.SetParent(tileSelectorRoot, false);
        tileSelectorCursor.Snap(SelectorToRectPosition(tileSelector.CursorPos));

        menuCursor.transform.SetParent(menuContainer, false);
        tileSelectorCursor.Snap(SelectorToRectPosition(tileSelector.CursorPos));
    }

    /// <summary>
    /// The start and end markers sit one slot outside the grid. For a horizontal start, column -1
    /// of row Start is left of the grid; VerticalUp uses row -1 above it; VerticalDown uses row
    /// Rows below it.
    /// </summary>
    private void PlaceSpecialTiles()
    {
        var startTile = Instantiate(startTilePrefab, gridRoot);

        switch (puzzleGrid.StartOrientation)
        {
            case Orientation.Horizontal:
                startTile.anchoredPosition = GridToRectPosition(new GridPos(puzzleGrid.Start, -1));
                break;
            case Orientation.VerticalUp:
                startTile.anchoredPosition = GridToRectPosition(new GridPos(-1, puzzleGrid.Start));
                break;
            case Orientation.VerticalDown:
                startTile.anchoredPosition = GridToRectPosition(new GridPos(puzzleGrid.Rows, puzzleGrid.Start));
                break;
        }

        var endTile = Instantiate(endTilePrefab, gridRoot);

        switch (puzzleGrid.EndOrientation)
        {
            case Orientation.Horizontal:
                // A horizontal end sits at column Cols, just right of the last column.
                endTile.anchoredPosition = GridToRectPosition(new GridPos(puzzleGrid.End, puzzleGrid.Cols));
                break;
            case Orientation.VerticalUp:
                endTile.anchoredPosition = GridToRectPosition(new GridPos(-1, puzzleGrid.End));
                break;
            case Orientation.VerticalDown:
                endTile.anchoredPosition = GridToRectPosition(new GridPos(puzzleGrid.Rows, puzzleGrid.End));
                break;
        }
    }

    private void PlaceStars()
    {
        foreach (var star in puzzleGrid.Stars)
        {
            var starObject = Instantiate(starPrefab, starsContainer);
            starObject.anchoredPosition = GridToRectPosition(star);
            // The star Image is looked up in the prefab's children and stored by cell, so DrawGrid
            // can fade it.
            stars[star.Row, star.Col] = starObject.GetComponentInChildren<Image>();
        }
    }
    
    private void DrawObstacles()
    {
        foreach (var obstacle in puzzleGrid.Obstacles)
        {
            // Obstacles share the scaled stars layer, so they are drawn on top of the grid tiles.
            var obstacleObject = Instantiate(obstaclePrefab, starsContainer);
            obstacleObject.anchoredPosition = GridToRectPosition(obstacle);
        }
    }

    private void MoveToMenu()
    {
        onMenu = true;
        eventSystem.SetSelectedGameObject(levelSelectButton.gameObject);
    }

    private void MoveToGrid()
    {
        onMenu = false;
        // Clearing the selection stops the event system from sending Submit to the menu button.
        eventSystem.SetSelectedGameObject(null);
    }

    private void MoveToTileSelectorActions()
    {
        onTileSelectorActions = true;
        // Leaving the tile row moves the preview to world origin, because no tile is being
        // previewed over the cell.
        tilePreview.transform.position = Vector2.zero;
        eventSystem.SetSelectedGameObject(tileSelectorRemoveButton.gameObject);
    }

    private void MoveToTileSelector()
    {
        onTileSelectorActions = false;
        DrawTilePreview();
        eventSystem.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Click handler for the Remove button. It empties the cursor cell and, if a tile was there,
    /// returns it to its reserve. Choosing mode stays on.
    /// </summary>
    private void RemoveTile()
    {
        TileType removed = puzzleGrid.RemoveTile(puzzleGrid.CursorPos);
        if (removed != TileType.Empty)
        {
            tileSelector.Refill(removed);
        }
        DrawGrid();
        DrawTileSelector();
    }

    /// <summary>
    /// Leaves every selection mode and returns control to the grid cursor.
    /// </summary>
    private void CancelTileSelection()
    {
        choosingTile = false;
        onTileSelectorActions = false;
        eventSystem.SetSelectedGameObject(null);
        tilePreview.transform.position = Vector2.zero;
        DrawGrid();
        DrawTileSelector();
    }

    /// <summary>
    /// Grid cell to anchored position. Columns are spaced tileSize + gridSpacing.x apart, with an
    /// offset of half the total row width. Example: tileSize 100, spacing.x 10, 3 columns gives 330
    /// - 10 = 320, halved and negated to -160, so columns 0..2 land at x = -160, -50, 60. Rows step
    /// down by tileSize + gridSpacing.y, so row 1 with spacing.y 10 is at y = -110. Out-of-range
    /// rows and columns such as -1 are accepted, for markers.
    /// </summary>
    private Vector2 GridToRectPosition(GridPos pos)
    {
        float tilesNumberWidth = (tileSize + gridSpacing.x) * puzzleGrid.Cols;
        tilesNumberWidth -= gridSpacing.x;
        tilesNumberWidth /= 2f;
        tilesNumberWidth = -tilesNumberWidth;

        float tilesNumberHeight = 0f;
        return new Vector2(
            pos.Col * (tileSize + gridSpacing.x) + tilesNumberWidth,
            pos.Row * -(tileSize + gridSpacing.y) + tilesNumberHeight);
    }

    private Vector2 SelectorToRectPosition(int index)
    {
        // The width counts the reserve tiles plus two button slots. Example: size 80, spacing 10,
        // 3 tiles gives 90 * 5 - 10 = 440, offset -220, so Remove (index 3) is at x = 50 and
        // Cancel (index 4) at x = 140.
        float tilesNumberWidth = (selectorTileSize + selectorSpacing) * (tileSelector.AvailableTiles.Count + 2);
        tilesNumberWidth -= selectorSpacing;
        tilesNumberWidth /= 2f;
        tilesNumberWidth = -tilesNumberWidth;
        return new Vector2(
            index * (selectorTileSize + selectorSpacing) + tilesNumberWidth,
            0f);
    }

    private void OnGridTileSet(GridPos position, TileType type)
    {
        DrawGrid();
    }

    private void OnGridCursorMoved()
    {
        DrawGrid();
    }

    private void OnSelectorTileConfirmed(object sender, System.EventArgs e)
    {
        DrawTileSelector();
    }

    private void OnSelectorCursorMoved(object sender, System.EventArgs e)
    {
        DrawTileSelector();
    }

    private void OnLogUpdated(string message)
    {
        Debug.Log("[Puzzle] " + message);
    }

    /// <summary>
    /// Shows the result screen over OverlayCanvas and sends its buttons to this class's own events.
    /// It records the stars on both the LevelData and the GameManager's level entry, unlocks
    /// pieces, saves, and reports LevelNumber.
    /// </summary>
    private void OnLevelComplete(int starsCollected)
    {
        levelCompleteScreen = Instantiate(levelCompleteScreenPrefab, OverlayCanvas);
        levelCompleteScreen.Stars = starsCollected;
        levelCompleteScreen.NextButtonActive = NextLevelExists;
        levelCompleteScreen.onNextLevel += () => onNextLevel();
        levelCompleteScreen.onReturn += () => onLevelSelectReturn();
        // The level-select button is disabled while the result screen is up.
        levelSelectButton.interactable = false;

        Level.levelInfo.obtainedStars = (ushort)starsCollected;
        Level.levelInfo.completed = true;
        ScriptableSingletonObject<GameManager>.Instance.Levels[LevelNumber].levelInfo.obtainedStars = (ushort)starsCollected;
        
        // Stars are handled from highest to lowest, and each star count from 1 to 3 unlocks one
        // piece from the section it names. The distribution's letters give the sections for stars
        // 1, 2 and 3: with tbm and 2 stars, i = 2 unlocks a bottom piece, then i = 1 a top piece.
        // Values of i above 3 unlock nothing.
        for (int i = starsCollected; i > 0; i--)
        {
            switch (ScriptableSingletonObject<GameManager>.Instance.Levels[LevelNumber].LevelPiece)
            {
                case LevelData.LevelPieceDistribution.tmb:
                    if(i == 1)
                        UnlockPieceTop();
                    else if(i == 2)
                        UnlockPieceMiddle();
                    else if(i == 3)
                        UnlockPieceBottom();
                    break;
                case LevelData.LevelPieceDistribution.tbm:
                    if(i == 1)
                        UnlockPieceTop();
                    else if(i == 2)
                        UnlockPieceBottom();
                    else if(i == 3)
                        UnlockPieceMiddle();
                    break;
                case LevelData.LevelPieceDistribution.mtb:
                    if(i == 1)
                        UnlockPieceMiddle();
                    else if(i == 2)
                        UnlockPieceTop();
                    else if(i == 3)
                        UnlockPieceBottom();
                    break;
                case LevelData.LevelPieceDistribution.mbt:
                    if(i == 1)
                        UnlockPieceMiddle();
                    else if(i == 2)
                        UnlockPieceBottom();
                    else if(i == 3)
                        UnlockPieceTop();
                    break;
                case LevelData.LevelPieceDistribution.bmt:
                    if(i == 1)
                        UnlockPieceBottom();
                    else if(i == 2)
                        UnlockPieceMiddle();
                    else if(i == 3)
                        UnlockPieceTop();
                    break;
                case LevelData.LevelPieceDistribution.btm:
                    if(i == 1)
                        UnlockPieceBottom();
                    else if (i == 2)
                        UnlockPieceTop();
                    else if (i == 3)
                        UnlockPieceMiddle();
                    break;
                default:
                    break;
            }
        }

        // Saving happens after all unlocks, so the unlocked flags set above are part of the save.
        ScriptableSingletonObject<GameManager>.Instance.SaveSettings();
        onLevelComplete(LevelNumber);
    }

    /// <summary>
    /// Picks one locked top piece at random and marks it unlocked. Random.Range with ints excludes
    /// its upper bound, so every index in the list can be picked. If all are unlocked, nothing
    /// changes.
    /// </summary>
    private void UnlockPieceTop()
    {
        List<Piece> toUnlock = new List<Piece>();

        foreach (var piece in ScriptableSingletonObject<GameManager>.Instance.TopPiece)
        {
            if (!piece.Unlocked)
            {
                toUnlock.Add(piece);
            }
        }

        if (toUnlock.Count == 0)
            return;

        int random = Random.Range(0, toUnlock.Count);
        toUnlock[random].saveData.unlocked = true;
    }

    /// <summary>
    /// Same as UnlockPieceTop, over the GameManager's middle pieces.
    /// </summary>
    private void UnlockPieceMiddle()
    {
        List<Piece> toUnlock = new List<Piece>();

        foreach (var piece in ScriptableSingletonObject<GameManager>.Instance.MiddlePiece)
        {
            if (!piece.Unlocked)
            {
                toUnlock.Add(piece);
            }
        }

        if (toUnlock.Count == 0)
            return;
        
        int random = Random.Range(0, toUnlock.Count);
        toUnlock[random].saveData.unlocked = true;
    }

    /// <summary>
    /// Same as UnlockPieceTop, over the GameManager's bottom pieces.
    /// </summary>
    private void UnlockPieceBottom()
    {
        List<Piece> toUnlock = new List<Piece>();

        foreach (var piece in ScriptableSingletonObject<GameManager>.Instance.BottomPiece)
        {
            if (!piece.Unlocked)
            {
                toUnlock.Add(piece);
            }
        }

        if (toUnlock.Count == 0)
            return;

        int random = Random.Range(0, toUnlock.Count);
        toUnlock[random].saveData.unlocked = true;
    }

    private void OnDestroy()
    {
        // The result screen is parented to the overlay canvas, not to this object, so it is
        // destroyed explicitly.
        if (levelCompleteScreen != null)
            Destroy(levelCompleteScreen.gameObject);

        // Detaches the redraw handlers so the model and selector no longer call into this
        // destroyed behaviour.
        puzzleGrid.TileSet -= OnGridTileSet;
        puzzleGrid.CursorMoved -= OnGridCursorMoved;
        tileSelector.CursorMoved -= OnSelectorCursorMoved;
        tileSelector.TileConfirmed -= OnSelectorTileConfirmed;
    }
}
