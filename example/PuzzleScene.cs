/*
 * Builds the puzzle scene: a PuzzleController given its sounds, two canvas roots and three
 * templates (the level controller, the level select screen and the shared level complete screen),
 * then EmergencyExit and an event system. Program.Touch decides whether the level controller
 * template is the touch or the keyboard kind. Either way it receives the one PuzzleRenderer
 * template made by PuzzleRendererPrefab, which holds the grid, tile selector, drop fallback and
 * level select button.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// PuzzleController with its two canvases, the level select and level complete screens, and the
    /// keyboard level (the touch level with `touch`); EmergencyExit.
    /// </summary>
    private static void PuzzleGame()
    {
        // Made before the choice so that either controller is given the same renderer template.
        var renderer = PuzzleRendererPrefab();
        // Both branches are typed as PuzzleLevelController, so the puzzleLevelPrefab field takes
        // either kind.
        PuzzleLevelController level = Program.Touch
            ? Host.Prefab(() => Add<PuzzleTouchController>(Obj("PuzzleTouchController"), ("puzzleRendererPrefab", renderer),
                ("tilePickupSound", Sound("Puzzle/TilePickup")), ("tileReleaseSound", Sound("Puzzle/TileRelease")),
                ("deleteSound", Sound("Puzzle/TileDelete"))))
            : Host.Prefab(() => Add<PuzzleKeyboardController>(Obj("PuzzleKeyboardController"), ("puzzleRendererPrefab", renderer),
                ("cursorPrefab", Image(Obj("Cursor"), GameAssets.Blank).transform), ("cursorMoveTime", 0.2f),
                ("cursorMoveCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)))));
        var levelSelect = Host.Prefab(() =>
        {
            // The label starts empty; the Lock image child is given to LevelButton as
            // lockGraphics.
            var button = Button("LevelButton", null, label: "");
            var levelButton = Add<LevelButton>(button.gameObject,
                ("lockGraphics", Image(Obj("Lock", button.transform), GameAssets.Placeholder("Lock", new Color(0.5f, 0.5f, 0.5f))).gameObject));
            var go = Obj("LevelSelect");
            return Add<LevelSelectScreen>(go, ("levelsContainer", Obj("Levels", go.transform).transform),
                ("levelButtonPrefab", levelButton), ("hubButton", Button("Hub", go.transform)));
        });

        // Only the canvases' transforms are passed; both are root objects of the scene.
        Add<PuzzleController>(Obj("PuzzleController"), ("puzzleSelectSound", Sound("Puzzle/Select")), ("toHubSound", Sound("UI/ToHub")),
            ("levelCompleteSound", Sound("Puzzle/LevelComplete")), ("puzzleLevelPrefab", level), ("levelSelectScreenPrefab", levelSelect),
            ("levelCompleteScreenPrefab", Prefabs.LevelComplete), ("gameCanvas", Obj("GameCanvas").transform),
            ("overlayCanvas", Obj("OverlayCanvas").transform));
        Obj("EmergencyExit").AddComponent<EmergencyExit>();
        EventSystem();
    }

    /// <summary>Background, TileConfig, the drop fallback, the grid, the tile selector and the level select button.</summary>
    private static PuzzleRenderer PuzzleRendererPrefab()
    {
        // No static field caches this template, so each call makes a new one through Host.Prefab;
        // PuzzleGame calls it once per build.
        return Host.Prefab(() =>
        {
            // The Remove button and the preview tile are made as separate objects and given to the
            // renderers only as templates.
            var remove = Button("Remove", null);
            remove.gameObject.AddComponent<SelectNotifier>();
            var preview = Obj("TilePreview");
            var previewTile = Add<TileRenderer>(preview, ("background", Image(preview, GameAssets.Blank)),
                ("image", Image(Obj("Image", preview.transform))), ("bkg2", GameAssets.Placeholder("MuseumFloor", Color.white)));

            var go = Obj("PuzzleRenderer");
            Image(go);
            Add<TileConfig>(go, ("tiles", GameAssets.Tiles));
            // An image child carrying a DropHandler, given to PuzzleRenderer as
            // dropFallbackHandler.
            var fallback = Image(Obj("DropFallback", go.transform), GameAssets.Blank).gameObject.AddComponent<DropHandler>();
            // Children are added in the order DropFallback, Grid, TileSelector and
            // LevelSelectButton, which is also the order Show lists them and Find counts them.
            var grid = Obj("Grid", go.transform);
            grid.AddComponent<GridLayoutGroup>();
            var gridRenderer = Add<GridRenderer>(grid, ("tilePrefab", Prefabs.Tile), ("startTilePrefab", Prefabs.StartTile),
                ("endTilePrefab", Prefabs.EndTile), ("obstaclePrefab", Prefabs.Obstacle), ("obstaclePrefabMuseum", Prefabs.ObstacleMuseum),
                ("starPrefab", Prefabs.Star));
            var selector = Add<TileSelectorRenderer>(Obj("TileSelector", go.transform), ("tileReservePrefab", Prefabs.Reserve), ("removeButtonPrefab", remove),
                ("removeImgForest", GameAssets.Placeholder("RemoveForest", Color.white)),
                ("removeImgMuseum", GameAssets.Placeholder("RemoveMuseum", Color.white)));
            var levelSelect = Button("LevelSelectButton", go.transform);
            levelSelect.gameObject.AddComponent<SelectNotifier>();
            return Add<PuzzleRenderer>(go, ("grid", gridRenderer), ("tileSelector", selector), ("levelSelectButton", levelSelect),
                ("tilePreviewPrefab", previewTile), ("dropFallbackHandler", fallback),
                ("forestBg", GameAssets.Placeholder("ForestBackground", new Color(0, 0.6f, 0))),
                ("museumBg", GameAssets.Placeholder("MuseumBackground", new Color(0.6f, 0.5f, 0.4f))));
        });
    }
}
