using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// The grid-cursor level (GridPuzzle scene, first level: 2 x 3, path along row 0), played with
// the axis buttons and Submit.
public class GridPuzzleTests
{
    private const string Open = "wait 2.5; click GridLevel; wait 1; ";

    /// <summary>What the six grid cells show, row by row, in the last show before this point.</summary>
    private static string[] Cells(string output) => Shown(output, "Image").Take(6).ToArray();

    /// <summary>The lines of the last show that start so.</summary>
    private static string[] Shown(string output, string start) =>
        Play.After(output, "show").Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(start)).ToArray();

    /// <summary>The output before the last show.</summary>
    private static string Earlier(string output) => output.Substring(0, output.LastIndexOf("> show\n"));

    private const string H = "Image sprite=ForestHorizontal", None = "Image sprite=ForestNone";

    [Fact]
    public void PlacingTilesAlongTheCursorCompletesTheLevelAndSaves()
    {
        using var play = new Play();
        var output = play.Run(Open + "press Submit; press Submit; press HorizontalRight; press Submit; press Submit; " +
            "press HorizontalRight; press Submit; press Submit; wait 0.2; show; press Submit; wait 1");

        Assert.Equal(new[] { H, H, H, None, None, None }, Cells(output));
        Assert.Equal("Amount text=\"0\"", Shown(output, "Amount")[0]);
        // Two of the three stars lie on the path.
        Assert.Equal("Star1 sprite=CompleteStar", Play.Line(output, "Star1"));
        Assert.Equal("Star2 sprite=CompleteStar", Play.Line(output, "Star2"));
        Assert.Equal("Star3 sprite=CompleteStar alpha=0", Play.Line(output, "Star3"));
        Assert.Equal("Next sprite=Blank [selected]", Play.Line(output, "Next"));
        Assert.Contains("disabled", Play.Line(output, "LevelSelect"));
        Assert.Contains("[grid] level 1 complete", output);
        // Submit on Next goes back to the hub.
        Assert.Contains("[scene] Hub", Play.After(output, "press Submit"));

        var save = JObject.Parse(File.ReadAllText(play.SaveFile))["data"].Children<JObject>().SelectMany(o => o.Properties())
            .ToDictionary(p => p.Name, p => p.Value);
        Assert.Equal(2, (int)save["Level1 (LevelData)"]["obtainedStars"]);
        Assert.True((bool)save["Level1 (LevelData)"]["completed"]);
        // Level 1 unlocks top then middle: one more of each beside the first.
        int Unlocked(string part) => Enumerable.Range(1, 3).Count(i => (bool)save[part + i + " (Piece)"]["unlocked"]);
        Assert.Equal((2, 2, 1), (Unlocked("Top"), Unlocked("Middle"), Unlocked("Bottom")));
    }

    [Fact]
    public void TheSelectorsCancelKeepsAndItsRemoveClearsTheCursorCell()
    {
        using var play = new Play();
        // A tile on (0, 1); the selector again, right past both reserves to Remove and Cancel, Submit;
        // then the selector once more (it stays on its last reserve), right to Remove, Submit.
        var output = play.Run(Open + "press HorizontalRight; press Submit; press Submit; press Submit; " +
            "press HorizontalRight; press HorizontalRight; press HorizontalRight; press Submit; show; " +
            "press Submit; press HorizontalRight; press Submit; show");
        var cancelled = Earlier(output);

        Assert.Equal(new[] { None, H, None, None, None, None }, Cells(cancelled));
        Assert.Equal("Amount text=\"2\"", Shown(cancelled, "Amount")[0]);
        Assert.Equal("SelectorCursor sprite=Blank Hidden=true", Play.Line(cancelled, "SelectorCursor"));

        Assert.Equal(new[] { None, None, None, None, None, None }, Cells(output));
        Assert.Equal("Amount text=\"3\"", Shown(output, "Amount")[0]);
        Assert.Equal("GridCursor sprite=Blank Hidden=false", Play.Line(output, "GridCursor"));
        Assert.Equal("SelectorCursor sprite=Blank Hidden=true", Play.Line(output, "SelectorCursor"));
    }

    [Fact]
    public void LeftStaysOnTheFirstColumnAndRightFromTheLastGoesToTheMenu()
    {
        using var play = new Play();
        // Left on (0, 0), place; right thrice to the menu; left back to (0, 2), place; the menu's Submit.
        var output = play.Run(Open + "press HorizontalLeft; press Submit; press Submit; " +
            "press HorizontalRight; press HorizontalRight; press HorizontalRight; show; " +
            "press HorizontalLeft; press Submit; press Submit; show; press HorizontalRight; press Submit; wait 1");
        var menu = Earlier(output);

        Assert.Equal(new[] { H, None, None, None, None, None }, Cells(menu));
        Assert.Equal("LevelSelect sprite=Blank [selected]", Play.Line(menu, "LevelSelect"));
        Assert.Equal("MenuCursor sprite=Blank Hidden=false", Play.Line(menu, "MenuCursor"));
        Assert.Equal("GridCursor sprite=Blank Hidden=true", Play.Line(menu, "GridCursor"));

        Assert.Equal(new[] { H, None, H, None, None, None }, Cells(output));
        Assert.Equal("MenuCursor sprite=Blank Hidden=true", Play.Line(output, "MenuCursor"));
        Assert.Contains("[scene] Hub", Play.After(output, "press Submit"));
    }
}
