/*
 * Tracks a cursor over a copied list of tile stocks. The cursor steps forward or back with
 * wrap-around, takes one tile from the stock under it, or returns one tile of a given type.
 * Readers get a read-only view of the same list, so they see every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Class that handles picking tile from the tile bank on the PC
/// </summary>
public class PuzzleTileSelector
{
    public event EventHandler CursorMoved;
    public event EventHandler TileConfirmed;

    public int CursorPos { get; private set; } = 0;
    public IReadOnlyList<TileReserve> AvailableTiles => availableTilesReadOnly;
    public TileType SelectedTile { get => availableTiles[CursorPos].Type; }

    private IList<TileReserve> availableTiles;
    private IReadOnlyList<TileReserve> availableTilesReadOnly;

    public PuzzleTileSelector(IEnumerable<TileReserve> tileReserves)
    {
        availableTiles = new List<TileReserve>(tileReserves);
        availableTilesReadOnly = (availableTiles as List<TileReserve>).AsReadOnly();
    }

    public void Next()
    {
        // Wraps around: with three entries, position 2 moves to 0. An empty list makes the modulo
        // throw.
        int newPos = (CursorPos + 1) % availableTiles.Count;
        CursorPos = newPos;
        CursorMoved?.Invoke(this, EventArgs.Empty);
    }

    public void Previous()
    {
        // Stepping back from 0 lands on the last entry.
        int newPos = CursorPos - 1;
        if (newPos < 0)
            newPos = availableTiles.Count - 1;
        CursorPos = newPos;
        CursorMoved?.Invoke(this, EventArgs.Empty);
    }

    public bool Choose()
    {
        if(availableTiles[CursorPos].Amount <= 0)
            return false;

        availableTiles[CursorPos] = new TileReserve(availableTiles[CursorPos].Type, availableTiles[CursorPos].Amount - 1);
        TileConfirmed?.Invoke(this, EventArgs.Empty);
        return true;
    }

    /// <summary>
    /// Adds one to every entry of that type and always reports true, even when none matched.
    /// </summary>
    public bool Refill(TileType type)
    {
        for(int i=0;i<availableTiles.Count;i++)
        {
            if(availableTiles[i].Type == type)
            {
                availableTiles[i] = new TileReserve(type, availableTiles[i].Amount + 1);
            }
        }
        return true;
    }

}
