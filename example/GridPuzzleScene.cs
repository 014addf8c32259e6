public static partial class Scenes
{
    private static void GridPuzzle() => EventSystem();
}
