/// <summary>
/// Four directions, numbered 0 to 3 in clockwise order from North.
/// </summary>
public enum Direction
{
    North,
    East,
    South,
    West
}
