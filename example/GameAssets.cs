/*
 * Builds the shared assets at startup: 4x4 one-colour sprites for the art, one TileConfigData per
 * tile type, and a GameManager holding three levels, three pieces per cup part and five empty
 * cups. The private fields are filled through Build.Set, so every name passed must match a field
 * of the target type or Set throws. Blank and Tiles are set at the start of Create; the prefab and
 * scene builders read Blank, and the puzzle scenes hand Tiles to their TileConfig. The manager is
 * handed to Host.Assets only after all its fields are set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>
/// The project's assets: the GameManager in Resources with its levels, pieces and cup slots, and
/// blank one-colour placeholders for the art. Made first, in a fixed order, so that their
/// instance ids (which the cup saves refer to) are the same on every run.
/// </summary>
public static class GameAssets
{
    public static GameManager Manager { get; private set; }
    public static Sprite Blank { get; private set; }
    public static TileConfigData[] Tiles { get; private set; }

    /// <summary>
    /// All 16 pixels get the same colour and Apply uploads them; the Vector2.zero pivot puts the
    /// sprite's origin at its bottom-left corner.
    /// </summary>
    public static Sprite Placeholder(string name, Color color)
    {
        var texture = new Texture2D(4, 4) { name = name };
        for (int y = 0; y < 4; y++)
        for (int x = 0; x < 4; x++)
            texture.SetPixel(x, y, color);
        texture.Apply();
        return Sprite.Create(texture, new Rect(0, 0, 4, 4), Vector2.zero);
    }

    public static void Create()
    {
        Blank = Placeholder("Blank", Color.white);
        // Seven entries in this order, each with one forest and one museum sprite; TileConfig
        // receives the array in this order.
        Tiles = new[] { TileType.None, TileType.Horizontal, TileType.Vertical, TileType.L0, TileType.L90, TileType.L180, TileType.L270 }
            .Select(type => new TileConfigData
            {
                type = type,
                spriteForest = new List<Sprite> { Placeholder("Forest" + type, new Color(0, 0.5f, 0)) },
                spriteMuseum = new List<Sprite> { Placeholder("Museum" + type, new Color(0.5f, 0.4f, 0.3f)) }
            }).ToArray();

        Manager = ScriptableObject.CreateInstance<GameManager>();
        Manager.name = "GameManager";
        Set(Manager, "levels", new[]
        {
            Level("Level1", TileStyle.Forest, 2, 3, 0, Orientation.Horizontal, 0, Orientation.Horizontal,
                new[] { (TileType.Horizontal, 3), (TileType.Vertical, 1) },
                new[] { new Vector2Int(0, 0), new Vector2Int(0, 2), new Vector2Int(1, 1) }, new[] { new Vector2Int(1, 2) },
                LevelData.LevelPieceDistribution.tmb),
            Level("Level2", TileStyle.Museum, 2, 2, 0, Orientation.VerticalUp, 1, Orientation.VerticalDown,
                new[] { (TileType.L0, 1), (TileType.L180, 1), (TileType.Vertical, 1) },
                new[] { new Vector2Int(0, 1), new Vector2Int(1, 1) }, new[] { new Vector2Int(1, 0) },
                LevelData.LevelPieceDistribution.mbt),
            Level("Level3", TileStyle.Forest, 2, 2, 0, Orientation.VerticalDown, 1, Orientation.VerticalUp,
                new[] { (TileType.L270, 1), (TileType.L90, 1), (TileType.Vertical, 1), (TileType.Horizontal, 1) },
                new[] { new Vector2Int(1, 0), new Vector2Int(1, 1), new Vector2Int(0, 1) }, new Vector2Int[0],
                LevelData.LevelPieceDistribution.btm),
        });
        Set(Manager, "_topPiece", Pieces("Top", new Color(1, 0, 0)));
        Set(Manager, "_middlePiece", Pieces("Middle", new Color(0, 1, 0)));
        Set(Manager, "_bottomPiece", Pieces("Bottom", new Color(0, 0, 1)));
        // Range(1, 5) yields 1 to 5, so the list holds Cup1 to Cup5.
        Set(Manager, "_customizedCups", Enumerable.Range(1, 5).Select(i =>
        {
            var cup = ScriptableObject.CreateInstance<Cup>();
            cup.name = "Cup" + i;
            return cup;
        }).ToList());
        Host.Assets.Add(Manager);
    }

    private static LevelData Level(string name, TileStyle style, int rows, int cols, int start, Orientation startOrientation,
        int goal, Orientation goalOrientation, (TileType, int)[] reserves, Vector2Int[] stars, Vector2Int[] obstacles,
        LevelData.LevelPieceDistribution pieceOrder)
    {
        var level = ScriptableObject.CreateInstance<LevelData>();
        level.name = name;
        Set(level, "TileStyle", style);
        Set(level, "GridRows", rows);
        Set(level, "GridColumns", cols);
        Set(level, "StartRow", start);
        Set(level, "StartOrientation", startOrientation);
        Set(level, "GoalRow", goal);
        Set(level, "GoalOrientation", goalOrientation);
        // Each (TileType, int) pair becomes a TileReserveData through Value, which sets fields on
        // a boxed copy: (Horizontal, 3) gives Type Horizontal and Amount 3.
        Set(level, "TileReserves", reserves.Select(r => Value<TileReserveData>(("Type", r.Item1), ("Amount", r.Item2))).ToArray());
        Set(level, "Stars", stars);
        Set(level, "Obstacles", obstacles);
        Set(level, "LevelPiece", pieceOrder);
        return level;
    }

    /// <summary>Three pieces of a part; the first is unlocked.</summary>
    private static List<Piece> Pieces(string part, Color color) => Enumerable.Range(1, 3).Select(i =>
    {
        var piece = ScriptableObject.CreateInstance<Piece>();
        // name is the object name, "Top1", while Name is the text shown, "Top 1".
        piece.name = part + i;
        piece.Name = part + " " + i;
        // Brightness grows with the index: for Top, i = 1 gives (0.33, 0, 0) and i = 3 the full
        // red (1, 0, 0).
        piece.Sprite = Placeholder(part + i, new Color(color.r * i / 3f, color.g * i / 3f, color.b * i / 3f));
        piece.Unlocked = i == 1;
        return piece;
    }).ToList();
}
