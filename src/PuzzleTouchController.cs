/*
 * Runs a puzzle level by drag and drop. Tiles are dragged from the selector onto grid cells, and
 * placed tiles can be dragged off their cells to move them. It builds the Puzzle from the
 * serialized level, creates a renderer, mirrors model events onto it, and plays pickup, release
 * and delete sounds. heldTile carries the dragged type from a begin-drag handler to the drop
 * handler. It is cleared when a drag ends or the fallback drop handler fires.
 */
using System;
using System.Linq;
using FMODUnity;
using UnityEngine;

//Controller class for touch controlled levels, allowing drag and drop of tiles.


public class PuzzleTouchController : PuzzleLevelController
{
    [SerializeField] private EventReference tilePickupSound;
    [SerializeField] private EventReference tileReleaseSound;
    [SerializeField] private EventReference deleteSound;
    
    [SerializeField] private PuzzleRenderer puzzleRendererPrefab;
    [SerializeField] private LevelData level;

    private PuzzleRenderer puzzleRenderer;
    private TileType heldTile;
    private Puzzle puzzle;
    private GameObject tilePreview;

    public override LevelData Level
    {
        set => level = value;
    }

    public override void Setup()
    {
        // InitPuzzle runs before the renderer is created because the renderer's Setup reads the
        // puzzle.
        InitPuzzle();

        puzzleRenderer = Instantiate(puzzleRendererPrefab);
        puzzleRenderer.Setup(puzzle, level.ViewScaleFactor);

        puzzle.TileSet += HandleTileSet;
        puzzle.TileRemoved += HandleTileRemoved;
        puzzle.ReserveChanged += HandleReserveChanged;

        puzzleRenderer.Grid.TileDropped += HandleGridTileDropped;
        puzzleRenderer.Grid.TileBeginDrag += HandleGridTileBeginDrag;
        puzzleRenderer.Grid.TileDrag += HandleGridTileDrag;
        puzzleRenderer.Grid.TileEndDrag += HandleGridTileEndDrag;

        puzzleRenderer.TileSelector.TileReserveBeginDrag += HandleTileReserveBeginDrag;
        puzzleRenderer.TileSelector.TileReserveDragged += HandleTileReserveDrag;
        puzzleRenderer.TileSelector.TileReserveEndDrag += HandleTileReserveEndDrag;
        

        puzzleRenderer.LevelSelectClicked += OnLevelSelectClicked;
        puzzleRenderer.DropFallbackCaught += HandleDropFallbackCaught;

        heldTile = TileType.None;
    }

    private void InitPuzzle()
    {
        var stars = level.Stars.Select((Vector2Int v) => new GridPos(v.x, v.y));
        var obstacles = level.Obstacles.Select((Vector2Int v) => new GridPos(v.x, v.y));
        var reserves = level.TileReserves.Select((d) => new TileReserve(d.Type, d.Amount));
        puzzle = new Puzzle(level.GridRows, level.GridColumns, level.StartRow, level.GoalRow, stars, obstacles, level.StartOrientation, level.GoalOrientation, reserves, level.TileStyle);
        puzzle.LevelComplete += HandleLevelComplete;
    }

    private void HandleGridTileDropped(GridPos p)
    {
        // A drop with nothing held, for instance after a drag that began on an empty cell, is
        // ignored.
        if(heldTile == TileType.None)
            return;
        
        // On failure heldTile stays set until an end-drag handler clears it.
        if (!puzzle.SetTile(heldTile, p))
            return;

        puzzleRenderer.TileSelector.SetReserve(heldTile, puzzle.Reserves[heldTile].Amount);
        heldTile = TileType.None;
    }

    /// <summary>
    /// Picking up a tile takes it off the grid at once and back into stock, so the later drop draws
    /// it from stock again. A tile not dropped on a cell simply stays in stock. RemoveTile's
    /// TileRemoved event also plays the delete sound alongside the pickup sound.
    /// </summary>
    private void HandleGridTileBeginDrag(GridPos p)
    {
        TileType t = puzzle.TileAt(p.Row, p.Col);
        if (t == TileType.None)
            return;

        heldTile = t;
        
        puzzle.RemoveTile(p);
        tilePreview = puzzleRenderer.CreatePreview(heldTile);
        tilePreview.transform.SetParent(puzzleRenderer.transform);

        AudioManager.instance.PlayOneShot(tilePickupSound, transform.position);
    }

    private void HandleGridTileDrag()
    {
        if(tilePreview == null)
            return;
        
        tilePreview.transform.position = Input.mousePosition;
        
    }

    private void HandleGridTileEndDrag()
    {
        // heldTile is cleared even when no preview exists.
        heldTile = TileType.None;
        if(tilePreview == null) return;

        Destroy(tilePreview);
    }

    private void HandleTileReserveBeginDrag(TileType type)
    {
        heldTile = type;

        tilePreview = puzzleRenderer.CreatePreview(type);
        tilePreview.transform.SetParent(puzzleRenderer.transform);
        AudioManager.instance.PlayOneShot(tilePickupSound, transform.position);
    }

    private void HandleTileReserveDrag(Vector3 pos)
    {
        if(tilePreview == null) return;

        tilePreview.transform.position = Input.mousePosition;
    }

    private void HandleTileReserveEndDrag()
    {
        heldTile = TileType.None;
        if(tilePreview == null) return;
        Destroy(tilePreview);
    }

    private void HandleDropFallbackCaught()
    {
        heldTile = TileType.None;
    }

    private void HandleTileSet(GridPos position, TileType type)
    {
        puzzleRenderer.Grid.SetTile(position, type);
        // The release sound follows the model's TileSet event, so it plays on every placement.
        AudioManager.instance.PlayOneShot(tileReleaseSound, transform.position);
    }

    private void HandleTileRemoved(GridPos position)
    {
        puzzleRenderer.Grid.SetTile(position, TileType.None);
        AudioManager.instance.PlayOneShot(deleteSound, transform.position);
    }

    private void HandleReserveChanged(TileType type, int amount)
    {
        puzzleRenderer.TileSelector.SetReserve(type, amount);
    }

    private void HandleLevelComplete(int stars)
    {
        OnLevelComplete(stars);
    }

    private void OnDestroy()
    {
        // The renderer was instantiated on its own, so it is destroyed here explicitly.
        if (puzzleRenderer != null)
        {
            Destroy(puzzleRenderer.gameObject);
        }
    }
}
