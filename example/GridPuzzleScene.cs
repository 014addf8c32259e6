/*
 * Adds the grid level scene to Scenes: a canvas tree with grid, stars, tile selector and menu
 * under one root, a PuzzleGridBehaviour wired by field name to the shared Prefabs, three cursors
 * and inline button templates, and the first level of GameAssets.Manager. Its next and level
 * select events both load Hub.
 */
using UnityEngine;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// The keyboard grid level: PuzzleGridBehaviour with its TileConfig, prefabs and three cursors,
    /// given the first level; its return, next and completion go back to the hub.
    /// </summary>
    private static void GridPuzzle()
    {
        // PuzzleGridBehaviour saves on completion but never loads; the scene that hosts a level
        // loads the save first, as PuzzleController's Awake does.
        GameAssets.Manager.LoadSettings();

        var canvas = Obj("GridCanvas");
        var root = Obj("GridPuzzle", canvas.transform);
        var grid = Obj("Grid", root.transform);
        var stars = Obj("Stars", root.transform);
        var selector = Obj("TileSelector", root.transform);
        var menu = Obj("Menu", root.transform);
        var levelSelect = Button("LevelSelect", menu.transform, label: "Levels");
        // A root object outside the canvas, used as the level's OverlayCanvas.
        var overlay = Obj("Overlay");

        Add<TileConfig>(root, ("tiles", GameAssets.Tiles));
        // The Remove and Cancel templates are made through Host.Prefab each time this scene is
        // built, since no static field caches them as Prefabs does.
        var level = Add<PuzzleGridBehaviour>(root, ("tileSize", 100), ("gridSpacing", new Vector2(10, 10)),
            ("selectorTileSize", 80), ("selectorSpacing", 10), ("gridRoot", grid.transform),
            ("tilePrefab", Prefabs.Tile), ("tileReservePrefab", Prefabs.Reserve), ("tileSelectorRoot", selector.transform as RectTransform),
            ("gridCursor", GridCursor("GridCursor", root.transform)), ("tileSelectorCursor", GridCursor("SelectorCursor", root.transform)),
            ("menuCursor", GridCursor("MenuCursor", root.transform)), ("levelCompleteScreenPrefab", Prefabs.LevelComplete),
            ("startTilePrefab", Prefabs.StartTile.transform as RectTransform), ("endTilePrefab", Prefabs.EndTile.transform as RectTransform),
            ("starPrefab", Prefabs.Star.transform as RectTransform), ("obstaclePrefab", Prefabs.Obstacle.transform as RectTransform),
            ("starsContainer", stars.transform), ("menuContainer", menu.transform), ("levelSelectButton", levelSelect),
            ("removeTileButtonPrefab", Host.Prefab(() => Button("Remove", null, label: "Remove"))),
            ("cancelTileButtonPrefab", Host.Prefab(() => Button("Cancel", null, label: "Cancel"))));
        // Levels[0] is Level1, the 2 by 3 forest grid; with LevelNumber 0 the completion log
        // prints "level 1 complete".
        level.Level = GameAssets.Manager.Levels[0];
        level.LevelNumber = 0;
        level.OverlayCanvas = overlay.transform;
        // NextLevelExists is true, but the next event below loads Hub rather than another level.
        level.NextLevelExists = true;
        level.onLevelComplete += n => Debug.Log("[grid] level " + (n + 1) + " complete");
        level.onNextLevel += () => LoadingManager.Instance.LoadScene("Hub");
        level.onLevelSelectReturn += () => LoadingManager.Instance.LoadScene("Hub");
        EventSystem();
    }

    /// <summary>
    /// Each of the three cursors gets a visible blank image and a linear curve from (0, 0) to (1,
    /// 1) over 0.1 seconds.
    /// </summary>
    private static Cursor GridCursor(string name, Transform parent)
    {
        var go = Obj(name, parent);
        Image(go, GameAssets.Blank);
        return Add<Cursor>(go, ("moveCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1))), ("moveDuration", 0.1f));
    }
}
