/*
 * Holds a grid of pipe-like tiles and a stock count for each tile type, and after each placement
 * checks whether connected tiles run from the start edge cell to the goal edge cell. Placing a
 * tile takes one from its stock, and removing a tile puts it back. Every change is announced
 * through events, so views can mirror the model without reading the grid. The path check walks
 * from the start cell out through each tile's other open side. It moves into a neighbour only when
 * that neighbour opens back toward it. A completed path raises LevelComplete with the number of
 * star cells it passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// Puzzle logic class, handling tile placement and path finding

/// <summary>
/// Struct that handles grid postions
/// </summary>
public struct GridPos
{
    public int Row { get; }
    public int Col { get; }

    public GridPos(int row, int col)
    {
        Row = row;
        Col = col;
    }

    public override string ToString()
    {
        return $"{Row}, {Col}";
    }

    public static bool operator ==(GridPos i, GridPos j)
    {
        if (i.Row != j.Row || i.Col != j.Col)
            return false;
        return true;
    }

    public static bool operator !=(GridPos i, GridPos j)
    {
        if(i.Row != j.Row || i.Col != j.Col)
            return true;
        return false;
    }
}
public class Puzzle
{
    public event Action<GridPos, TileType> TileSet;
    public event Action<GridPos> TileRemoved;
    public event Action<TileType, int> ReserveChanged;
    public event Action CursorMoved;
    public event Action<string> LogUpdated;
    public event Action<int> LevelComplete;

    public int Rows => grid.GetLength(0);
    public int Cols => grid.GetLength(1);

    public int Start { get; }
    public Orientation StartOrientation { get; }
    /// <summary>
    /// The cell under the cursor; it starts at (0, 0) and only MoveCursor changes it.
    /// </summary>
    public GridPos CursorPos { get; private set; }
    public int End { get; }
    public Orientation EndOrientation { get; }
    public IEnumerable<GridPos> Stars { get; }
    public IEnumerable<GridPos> Obstacles { get; }
    public IDictionary<TileType, TileReserve> Reserves { get; }
    public TileStyle TileStyle { get; private set; }

    private Tile[,] grid;
    private IList<string> log;

    public Puzzle(int width, int height, int start, int end, IEnumerable<GridPos> stars, IEnumerable<GridPos> obstacles, Orientation startOrientation, Orientation endOrientation, IEnumerable<TileReserve> reserves, TileStyle tileStyle)
    {
        // The first dimension becomes Rows and the second becomes Cols. The controllers pass
        // level.GridRows and then level.GridColumns, so the parameter named width sets the row
        // count.
        grid = new Tile[width, height];
        TileStyle = tileStyle;
        
        Reserves = new Dictionary<TileType, TileReserve>();
        // A later reserve with the same type replaces an earlier one rather than adding to it.
        foreach (TileReserve r in reserves)
        {
            Reserves[r.Type] = r;
        }

        Start = start;
        StartOrientation = startOrientation;
        End = end;
        EndOrientation = endOrientation;
        Stars = stars;
        // A null obstacle list becomes an empty sequence, so SetTile's Contains check can always
        // run.
        Obstacles = obstacles ?? Enumerable.Empty<GridPos>();

        log = new List<string>();
    }

    /// <summary>
    /// Reads by raw indices; indices outside the grid throw IndexOutOfRangeException from the
    /// array.
    /// </summary>
    public TileType TileAt(int row, int col) 
    {
        return grid[row, col].Type;
    }

    private Tile TileAt(GridPos pos)
    {
        return grid[pos.Row, pos.Col];
    }

    /// <summary>
    /// Places one tile from stock at position and returns whether it did. It refuses an obstacle
    /// cell, an exhausted stock, and a cell that already holds the same type. The default position
    /// is (0, 0). The type must have an entry in Reserves, because the dictionary indexer throws
    /// for a missing key.
    /// </summary>
    public bool SetTile(TileType type, GridPos position = default(GridPos))
    {
        if (Obstacles.Contains(position))
        {
            return false;
        }

        TileReserve reserve = Reserves[type];
        if (reserve.Amount <= 0)
        {
            return false;
        }

        Tile currentTile = grid[position.Row, position.Col];
        // Refusing the same type keeps the stock from dropping for a placement that changes
        // nothing.
        if (currentTile.Type == type)
        {
            return false;
        }

        // A different tile is first returned to its own stock. For example, with one Horizontal
        // left, placing it over a Vertical raises Vertical's stock by one and then drops
        // Horizontal to zero.
        if(!currentTile.IsEmpty())
        {
            RemoveTile(position);
        }

        grid[position.Row, position.Col] = Tile.Named(type);
        // Listeners hear TileSet before ReserveChanged, and both before any LevelComplete.
        TileSet?.Invoke(position, type);

        Reserves[type] = new TileReserve(type, reserve.Amount - 1);
        ReserveChanged?.Invoke(type, Reserves[type].Amount);

        // The path is checked after every successful placement, so LevelComplete can fire again if
        // a later placement still leaves a complete path.
        var path = IsPathComplete();
        if (path != null)
        {
            int stars = 0;
            // Each star cell that appears in the returned path counts once; stars off the path are
            // ignored.
            foreach(var star in Stars)
            {
                if (path.Contains(star))
                    stars++;
            }

            LevelComplete?.Invoke(stars);
            
        }

        return true;
    }

    /// <summary>
    /// Clears a cell and returns its tile to stock. The result is the removed type, or None when
    /// the cell was already empty and nothing changed.
    /// </summary>
    public TileType RemoveTile(GridPos position = default)
    {
        Tile t = grid[position.Row, position.Col];
        if (t.IsEmpty()) return TileType.None;

        TileType type;
        // The type is recovered from the connection pair, the reverse of Tile.Named; for example,
        // North|East maps back to L0.
        switch(t.Connections)
        {
            case Connection.None:
                type = TileType.None;
                break;
            case Connection.East | Connection.West:
                type = TileType.Horizontal;
                break;
            case Connection.North | Connection.South:
                type = TileType.Vertical;
                break;
            case Connection.North | Connection.East:
                type = TileType.L0;
                break;
            case Connection.North | Connection.West:
                type = TileType.L90;
                break;
            case Connection.South | Connection.West:
                type = TileType.L180;
                break;
            case Connection.East | Connection.South:
                type = TileType.L270;
                break;
            default:
                throw new ArgumentException("Invalid tile type");
        }

        grid[position.Row, position.Col] = Tile.Named(TileType.None);
        Reserves[type] = new TileReserve(type, Reserves[type].Amount + 1);
        // TileRemoved is raised before ReserveChanged, the same order as in SetTile.
        TileRemoved?.Invoke(position);
        ReserveChanged?.Invoke(type, Reserves[type].Amount);

        return type;
    }


    public void MoveCursor(Direction dir)
    {
        // South adds one to the row and East adds one to the column. A step off the grid, such as
        // North from row 0, leaves CursorPos unchanged and raises no CursorMoved.
        GridPos next = new GridPos(CursorPos.Row + (dir == Direction.South ? 1 : dir == Direction.North ? -1 : 0),
            CursorPos.Col + (dir == Direction.East ? 1 : dir == Direction.West ? -1 : 0));
        if (!IsValidPosition(next))
            return;
        CursorPos = next;
        CursorMoved?.Invoke();
    }

    /// <summary>
    /// Checks if path is complete
    /// </summary>
    /// <returns>Returns null if not complete, positions of connected tiles if complete</returns>
    public IEnumerable<GridPos> IsPathComplete()
    {
        
        // The start cell lies on the edge named by StartOrientation. Horizontal uses row Start in
        // the first column, VerticalUp uses column Start in the top row, and VerticalDown uses
        // column Start in the bottom row.
        GridPos startTilePosition;
        switch(StartOrientation)
        {
            case Orientation.Horizontal:
                startTilePosition = new GridPos(Start, 0);
                break;
            case Orientation.VerticalUp:
                startTilePosition = new GridPos(0, Start);
                break;
            case Orientation.VerticalDown:
                startTilePosition = new GridPos(Rows - 1, Start);
                break;
            default:
                startTilePosition = new GridPos(Start, 0);
                break;
        }

        Tile startTile = grid[startTilePosition.Row, startTilePosition.Col];

        IList<GridPos> path = new List<GridPos>();

        if(startTile.IsEmpty())
        {
            return null;
        }

        bool pathFound;
        // The start tile must open toward the outer edge. That side is passed as the entry side,
        // so the walk leaves through the tile's other side.
        if(StartOrientation == Orientation.Horizontal)
        {
            if(!startTile.HasConnection(Connection.West))
            {
                return null;
            }
            pathFound = TraversePath(startTilePosition, Connection.West, path);
        }
        else if (StartOrientation == Orientation.VerticalUp)
        {
            if (!startTile.HasConnection(Connection.North))
            {
                return null;
            }
            pathFound = TraversePath(startTilePosition, Connection.North, path);
        }
        else
        {
            if (!startTile.HasConnection(Connection.South))
            {
                return null;
            }
            pathFound = TraversePath(startTilePosition, Connection.South, path);
        }

        if (!pathFound)
            return null;

        return path;
    }

    /// <summary>
    /// Walks recursively, adding pos to path, and returns true once a cell is the goal cell and
    /// opens onto the goal edge. On false, path still holds the cells visited, so IsPathComplete
    /// discards it and returns null.
    /// </summary>
    private bool TraversePath(GridPos pos, Connection from, IList<GridPos> path)
    {
        if (!IsValidPosition(pos))
            return false;
        
        Tile currentTile = grid[pos.Row, pos.Col];
        path.Add(pos);

        // The goal check mirrors the start. Horizontal means row End in the last column opening
        // East, VerticalUp means column End in the top row opening North, and VerticalDown means
        // column End in the bottom row opening South.
        if (EndOrientation == Orientation.Horizontal)
        {
            if (pos.Col == Cols -1 && pos.Row == End && currentTile.HasConnection(Connection.East))
            {
                return true;
            }
        }
        else if (EndOrientation == Orientation.VerticalUp)
        {
            if (pos.Col == End && pos.Row == 0 && currentTile.HasConnection(Connection.North))
            {
                return true;
            }
        }
        else
        {
            if (pos.Col == End && pos.Row == Rows - 1 && currentTile.HasConnection(Connection.South))
            {
                return true;
            }
        }

        // Masking out the entry side leaves the exit: an L0 tile (North|East) entered from North
        // yields East. Only a single remaining side matches one of the branches below; any other
        // result ends the walk with false.
        Connection outgoingDirection =  currentTile.Connections & ~from;
        bool pathFound = false;
        
        if(outgoingDirection == Connection.North)
        {
            GridPos nextPos = new GridPos(pos.Row - 1, pos.Col);
            // The neighbour must open back toward this cell, and the recursion passes that
            // opposite side as its entry side.
            if(IsValidPosition(nextPos) && grid[nextPos.Row, nextPos.Col].HasConnection(Connection.South))
            {
                pathFound = pathFound || TraversePath(nextPos, Connection.South, path);
            }
        }
        else if(outgoingDirection == Connection.East)
        {
            GridPos nextPos = new GridPos(pos.Row, pos.Col + 1);
            if(IsValidPosition(nextPos) && grid[nextPos.Row, nextPos.Col].HasConnection(Connection.West))
            {
                pathFound = pathFound || TraversePath(nextPos, Connection.West, path);
            }
        }
        else if(outgoingDirection == Connection.South)
        {
            GridPos nextPos = new GridPos(pos.Row + 1, pos.Col);
            if(IsValidPosition(nextPos) && grid[nextPos.Row, nextPos.Col].HasConnection(Connection.North))
            {
                pathFound = pathFound || TraversePath(nextPos, Connection.North, path);
            }
        }
        else if(outgoingDirection == Connection.West)
        {
            GridPos nextPos = new GridPos(pos.Row, pos.Col - 1);
            if(IsValidPosition(nextPos) && grid[nextPos.Row, nextPos.Col].HasConnection(Connection.East))
            { 
                pathFound = pathFound || TraversePath(nextPos, Connection.East, path);
            }
        }

        return pathFound;
    }

    private bool IsValidPosition(GridPos pos)
    {
        return pos.Row >= 0 && pos.Row < Rows && pos.Col >= 0 && pos.Col < Cols;
    }

    /// <summary>
    /// Keeps each message in the log list and forwards it to LogUpdated listeners.
    /// </summary>
    private void Log(string message)
    {
        log.Add(message);
        LogUpdated?.Invoke(message);
    }
}
