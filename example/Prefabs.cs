/*
 * Each template sits behind a property that makes it through Host.Prefab on first read and caches
 * it in its static field. MakeTile builds the three tile kinds from one layout: a background
 * image, an image child and a cursor image that starts disabled. Only interactive tiles add
 * Button, SelectNotifier, DropHandler and DragHandler. The renderer components are then wired to
 * these children by field name.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The puzzle prefabs that the level scenes share. Each is made once, the first time a scene asks,
/// and lives outside every scene: only its copies wake and update.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// All null until first read; the ??= in each property makes later reads return the same
    /// object.
    /// </summary>
    private static TileRenderer tile, startTile, endTile;
    private static TileReserveRenderer reserve;
    private static StarFade star;
    private static GameObject obstacle, obstacleMuseum;
    private static LevelCompleteScreen levelComplete;

    /// <summary>A grid cell's tile: a button that takes selection, drags and drops.</summary>
    public static TileRenderer Tile => tile ??= Host.Prefab(() => MakeTile("Tile", true));
    /// <summary>
    /// Start and end tiles share Tile's layout but get no Button or handlers, so they take no
    /// selection, drag or drop.
    /// </summary>
    public static TileRenderer StartTile => startTile ??= Host.Prefab(() => MakeTile("StartTile", false));
    public static TileRenderer EndTile => endTile ??= Host.Prefab(() => MakeTile("EndTile", false));

    public static TileReserveRenderer Reserve => reserve ??= Host.Prefab(() =>
    {
        var go = Obj("Reserve");
        var image = Image(go);
        var background = Image(Obj("Background", go.transform), GameAssets.Blank);
        var cursor = Image(Obj("Cursor", go.transform), GameAssets.Blank);
        // Disabled at first, so Show marks the reserve's cursor as "hidden".
        cursor.enabled = false;
        go.AddComponent<Button>();
        go.AddComponent<SelectNotifier>();
        go.AddComponent<DragHandler>();
        // Reserves get DragHandler but no DropHandler, so tiles can be dragged out of them but
        // nothing is dropped onto them; the Id and Amount labels start empty.
        return Add<TileReserveRenderer>(go, ("image", image), ("background", background), ("bkg2", GameAssets.Blank),
            ("idText", Text("Id", go.transform, "")), ("amountText", Text("Amount", go.transform, "")), ("cursor", cursor));
    });

    public static StarFade Star => star ??= Host.Prefab(() =>
    {
        var go = Obj("Star");
        Image(go, GameAssets.Placeholder("Star", new Color(1, 1, 0)));
        return go.AddComponent<StarFade>();
    });

    public static GameObject Obstacle => obstacle ??= Host.Prefab(() => Image(Obj("Obstacle"), GameAssets.Placeholder("Rock", Color.black)).gameObject);
    public static GameObject ObstacleMuseum => obstacleMuseum ??= Host.Prefab(() => Image(Obj("ObstacleMuseum"), GameAssets.Placeholder("Statue", Color.black)).gameObject);

    /// <summary>Three star images, Next and Return.</summary>
    public static LevelCompleteScreen LevelComplete => levelComplete ??= Host.Prefab(() =>
    {
        var go = Obj("LevelComplete");
        var stars = new Image[3];
        // The children Star1 to Star3 fill starImages[0] to starImages[2] in that order.
        for (int i = 0; i < 3; i++) stars[i] = Image(Obj("Star" + (i + 1), go.transform), GameAssets.Placeholder("CompleteStar", new Color(1, 1, 0)));
        return Add<LevelCompleteScreen>(go, ("starImages", stars), ("nextLevelButton", Button("Next", go.transform)),
            ("returnButton", Button("Return", go.transform)));
    });

    private static TileRenderer MakeTile(string name, bool interactive)
    {
        var go = Obj(name);
        var background = Image(go, GameAssets.Blank);
        var image = Image(Obj("Image", go.transform));
        var cursor = Image(Obj("Cursor", go.transform), GameAssets.Blank);
        cursor.enabled = false;
        if (interactive)
        {
            go.AddComponent<Button>();
            go.AddComponent<SelectNotifier>();
            go.AddComponent<DropHandler>();
            go.AddComponent<DragHandler>();
        }
        // bkg2 gets a new MuseumFloor sprite on every call, so each tile kind has its own.
        return Add<TileRenderer>(go, ("image", image), ("background", background), ("bkg2", GameAssets.Placeholder("MuseumFloor", Color.white)),
            ("cursor", cursor));
    }
}
