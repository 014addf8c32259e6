public static partial class Scenes
{
    private static void PuzzleGame() => EventSystem();
}
