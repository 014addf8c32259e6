/// <summary>
/// Kinds of puzzle tile. Empty is the same value as None, the type of a cell with no tile.
/// </summary>
public enum TileType
{
    None,
    Empty = None,
    Horizontal,
    Vertical,
    L0,
    L90,
    L180,
    L270
}
