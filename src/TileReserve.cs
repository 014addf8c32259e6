/*
 * Immutable stock count for one tile type, clamped so it never goes below zero.
 */
using System;

public struct TileReserve
{
    public TileType Type { get; }
    public int Amount { get; }

    public TileReserve(TileType type, int amount)
    {
        Type = type;
        Amount = Math.Max(0, amount);
    }
}
