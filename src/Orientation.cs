/// <summary>
/// Three values numbered 0 to 2: one horizontal and two vertical ones.
/// </summary>
public enum Orientation
{
    Horizontal,
    VerticalUp,
    VerticalDown
}
