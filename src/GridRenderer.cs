/*
 * Builds the puzzle board as a UI grid that is one cell larger than the puzzle on every side, so
 * the start and end tiles can sit in the border ring. Each inner cell gets a tile renderer whose
 * click, select, drop and drag callbacks are re-raised as events carrying that cell's puzzle
 * coordinates. Obstacles, stars and the start and end tiles are added after the grid. Setup must
 * run before SetTile.
 */
using System.Linq;
using UnityEngine;
using System;
using UnityEngine.UI;

public class GridRenderer : MonoBehaviour
{
	[SerializeField] private TileRenderer tilePrefab;
	[SerializeField] private TileRenderer startTilePrefab;
	[SerializeField] private TileRenderer endTilePrefab;
	[SerializeField] private GameObject obstaclePrefab;
	[SerializeField] private GameObject obstaclePrefabMuseum;
	[SerializeField] private StarFade starPrefab;
	
	private TileConfig tileConfig;
	private float viewScaleFactor;
	private Puzzle puzzle;

	/// <summary>
	/// Cells of the padded grid, indexed [row, col]. Puzzle position (r, c) sits at [r + 1, c + 1].
	/// </summary>
	private GameObject[,] spaces;
	/// <summary>
	/// Tile renderers indexed by puzzle coordinates, with no border offset.
	/// </summary>
	private TileRenderer[,] tileRenderers;
	
	public event Action<GridPos> TileClicked;
	public event Action<Vector3> TileSelected;
	public event Action<GridPos> TileDropped;
	public event Action<GridPos> TileBeginDrag;

	public event Action TileDrag;
	public event Action TileEndDrag;
	
	
	public void SetTile(GridPos position, TileType tile)
	{
		// A star on this cell fades when a tile is placed over it and shows again when the tile is
		// set to Empty.
		foreach(GridPos pos in puzzle.Stars)
		{
			if (pos == position)
			{
				if (tile == TileType.Empty)
				{
					spaces[pos.Row + 1, pos.Col + 1].transform.GetComponentInChildren<StarFade>().UnfadeObject();
					
				} else
				{
					spaces[pos.Row + 1, pos.Col + 1].transform.GetComponentInChildren<StarFade>().FadeObject();
				}
			}
		}
		tileRenderers[position.Row, position.Col].Draw(tileConfig.GetSprite(tile), tileConfig.TileStyle);
	}

	public void Setup(Puzzle puzzle, float viewScaleFactor, TileConfig tileConfig)
	{
		this.puzzle = puzzle;
		this.tileConfig = tileConfig;
		this.viewScaleFactor = viewScaleFactor;

		CreateGrid();
		DrawObstacles();
		DrawStars();
		DrawSpecialTiles();
	}

	private void CreateGrid()
	{
		spaces = new GameObject[puzzle.Rows + 2, puzzle.Cols + 2];
		tileRenderers = new TileRenderer[puzzle.Rows, puzzle.Cols];

		GetComponent<GridLayoutGroup>().constraintCount = puzzle.Rows + 2;

		for (var row = 0; row < puzzle.Rows + 2; row++)
		for (var col = 0; col < puzzle.Cols + 2; col++)
		{
			var space = new GameObject();
			space.name = $"{row},{col}";
			space.AddComponent<RectTransform>();
			space.transform.SetParent(transform, false);
			
			spaces[row, col] = space;
		}

		for (var r = 0; r < puzzle.Rows; r++)
		for (var c = 0; c < puzzle.Cols; c++)
		{
			// These copies of the loop counters let each lambda below capture its own cell rather
			// than the shared counters.
			var row = r;
			var col = c;
			var space = spaces[row + 1, col + 1];

			var tileRenderer = Instantiate(tilePrefab, space.transform);

			var button = tileRenderer.GetComponentInChildren<Button>();

			button.onClick.AddListener(() => { TileClicked?.Invoke(new GridPos(row, col)); });
			
			if (puzzle.Obstacles.Contains(new GridPos(row, col)))
			{
				// Obstacle cells still get a tile renderer, but their button cannot be clicked.
				button.interactable = false;
			}

			tileRenderer.GetComponentInChildren<SelectNotifier>().selected += () => { TileSelected?.Invoke(space.transform.position); };
			tileRenderer.GetComponentInChildren<DropHandler>().drop += () => { TileDropped?.Invoke(new GridPos(row, col)); };
			var handler = tileRenderer.GetComponentInChildren<DragHandler>();
			handler.beginDrag += () => { TileBeginDrag?.Invoke(new GridPos(row, col)); };
			handler.drag += () => { TileDrag?.Invoke(); };
			handler.endDrag += () => { TileEndDrag?.Invoke(); };

			tileRenderer.DrawNoSprite(tileConfig.TileStyle);
			
			tileRenderers[row, col] = tileRenderer;
		}

		// The whole grid is scaled by the level's view factor in x and y, while z stays 1.
		transform.localScale = new Vector3(viewScaleFactor, viewScaleFactor, 1f);
	}

	private void DrawObstacles()
	{
		foreach (GridPos o in puzzle.Obstacles)
		{
			// The style enum's name picks the obstacle prefab. Any style other than Forest or
			// Museum gets no obstacle object.
			if (tileConfig.TileStyle.ToString() == "Forest")
			{
				Instantiate(obstaclePrefab, spaces[o.Row + 1, o.Col + 1].transform);
			} else if (tileConfig.TileStyle.ToString() == "Museum")
			{
				Instantiate(obstaclePrefabMuseum, spaces[o.Row + 1, o.Col + 1].transform);
			}
		}
	}

	private void DrawStars()
	{
		foreach (GridPos s in puzzle.Stars)
		{
			Instantiate(starPrefab, spaces[s.Row + 1, s.Col + 1].transform);
		}
	}

	private void DrawSpecialTiles()
	{
		// Start defaults to the top-left corner, and the orientation picks a border cell. For
		// example, Horizontal with Start 2 uses the left border at padded row 3. VerticalUp uses
		// the top border and VerticalDown the bottom border, at column Start + 1.
		var startSpace = spaces[0, 0];
		switch (puzzle.StartOrientation)
		{
			case Orientation.Horizontal:
				startSpace = spaces[puzzle.Start + 1, 0];
				break;
			case Orientation.VerticalUp:
				startSpace = spaces[0, puzzle.Start + 1];
				break;
			case Orientation.VerticalDown:
				startSpace = spaces[puzzle.Rows + 1, puzzle.Start + 1];
				break;
		}

		var startTile = Instantiate(startTilePrefab, startSpace.transform);
		startTile.DrawNoSprite(tileConfig.TileStyle);
		
		// Horizontal puts the end on the right border at column Cols + 1. Any orientation not
		// listed leaves the end tile on the start cell.
		var endSpace = startSpace;
		switch (puzzle.EndOrientation)
		{
			case Orientation.Horizontal:
				endSpace = spaces[puzzle.End + 1, puzzle.Cols + 1];
				break;
			case Orientation.VerticalUp:
				endSpace = spaces[0, puzzle.End + 1];
				break;
			case Orientation.VerticalDown:
				endSpace = spaces[puzzle.Rows + 1, puzzle.End + 1];
				break;
		}

		var endTile = Instantiate(endTilePrefab, endSpace.transform);
		endTile.DrawNoSprite(tileConfig.TileStyle);
	}

	private void OnDestroy()
	{
		TileClicked = null;
		TileSelected = null;
	}
}
