/// <summary>
/// Two styles numbered 0 and 1: Forest first, then Museum.
/// </summary>
public enum TileStyle
{
    Forest,
    Museum
}
