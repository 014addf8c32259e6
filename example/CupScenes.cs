public static partial class Scenes
{
    private static void CustomizationMenu() => EventSystem();
    private static void Gallery() => EventSystem();
}
