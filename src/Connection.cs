using System;

/// <summary>
/// Sides of a tile that a path can pass through; a tile joins two of them.
/// </summary>
[Flags]
public enum Connection
{
    None = 0,
    North = 1,
    East = 2,
    South = 4,
    West = 8
}
