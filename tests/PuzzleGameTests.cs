/*
 * Drives the PuzzleGame scene end to end: each test runs the example through Play with a scripted
 * command string, then reads the indented object tree printed by each show, the text a single
 * command printed, and the JSON save file. The constants chain the route to level select, into
 * level 1 and through its solution, so tests prepend them to their own commands. Block cuts an
 * object and its indented children out of a show, and TileImage and AssertLocked read one cell or
 * one level button through it. The save survives between two Run calls on the same Play.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The PuzzleGame scene played through the example: level select, levels and their completion.
public class PuzzleGameTests
{
    /// <summary>
    /// Each constant ends in "; " so that more commands can follow directly, and Play turns every
    /// "; " into a line break.
    /// </summary>
    private const string OpenPuzzle = "wait 2.5; click Puzzle; wait 1; ";
    private const string Level1 = OpenPuzzle + "click LevelButton(Clone); wait 0.1; ";
    /// <summary>
    /// Three tiles from the first reserve along row 1, which the first test shows completes level 1
    /// with two stars.
    /// </summary>
    private const string SolveLevel1 = "drag Reserve(Clone) 1,1; drag Reserve(Clone) 1,2; drag Reserve(Clone) 1,3; wait 0.1; ";

    /// <summary>The K-th object of that name in a show, with what lies under it.</summary>
    private static string Block(string show, string name, int k = 1)
    {
        var lines = show.Split('\n');
        // Matches the bare name or the name plus a space, so "Star" never matches "Star(Clone)". k
        // counts from 1, and ElementAt throws when fewer lines match.
        var at = Enumerable.Range(0, lines.Length).Where(i => lines[i].Trim() == name || lines[i].TrimStart().StartsWith(name + " ")).ElementAt(k - 1);
        int Indent(string l) => l.Length - l.TrimStart().Length;
        // Keeps the header line (j == 0), then lines indented deeper than it, up to the first
        // sibling: in "  A\n    B\n  C", A gives "  A\n    B".
        return string.Join("\n", lines.Skip(at).TakeWhile((l, j) => j == 0 || Indent(l) > Indent(lines[at])));
    }

    /// <summary>What one command printed.</summary>
    private static string Step(string output, string command) => Play.After(output, command).Split("\n> ")[0];

    /// <summary>
    /// A cell never tiled reads bare "Image", and a cleared one reads "Image sprite=ForestNone", as
    /// the touch test shows for 1,3 and 1,1.
    /// </summary>
    private static string TileImage(string show, string cell) => Block(Block(show, cell), "Image").Trim();

    private static void AssertLocked(string show, int level, bool locked)
    {
        var button = Block(show, "LevelButton(Clone)", level);
        Assert.Contains($"text=\"{level}\"", button);
        // "disabled" is checked on the button's own line only, while the Lock image may sit
        // anywhere beneath it.
        Assert.Equal(locked, button.Split('\n')[0].Contains("disabled"));
        Assert.Equal(locked, button.Contains("Lock sprite=Lock"));
    }

    /// <summary>
    /// Matches only compact JSON with one-digit piece numbers, and {{ is a literal brace in the
    /// interpolated string.
    /// </summary>
    private static int Unlocked(string save, string part) => Regex.Matches(save, $"\"{part}\\d \\(Piece\\)\":{{\"unlocked\":true}}").Count;

    [Fact]
    public void LevelsOpenOneByOneAndCompletionIsRecorded()
    {
        using var play = new Play();
        // Shows: 0 level select, 1 level 1 complete, 2 level 2, 3 level select, 4 level select
        // after the DEBUG unlock, 5 level 3 complete, 6 level select after Return.
        var output = play.Run(OpenPuzzle + "show; click LevelButton(Clone); " + SolveLevel1 + "show; click Next; wait 0.1; show; " +
            "click LevelSelectButton; wait 0.1; show; press DEBUG Unlock All Levels; click LevelButton(Clone)#2; click LevelSelectButton; wait 0.1; show; " +
            "click LevelButton(Clone)#3; drag Reserve(Clone)#1 2,1; drag Reserve(Clone)#2 2,2; drag Reserve(Clone)#3 1,2; wait 0.1; show; " +
            "click Return; wait 0.1; show; click Hub; wait 1");
        var shows = Play.Shows(output);

        AssertLocked(shows[0], 1, false);
        AssertLocked(shows[0], 2, true);
        AssertLocked(shows[0], 3, true);

        // Level 1: two of its three stars lie on the path.
        Assert.Contains("[fmod] play event:/Puzzle/LevelComplete", Step(output, "drag Reserve(Clone) 1,3"));
        // Skip(1) drops the panel's own line, so the next four lines are the stars and Next.
        Assert.Equal(new[] { "Star1 sprite=CompleteStar", "Star2 sprite=CompleteStar", "Star3 sprite=CompleteStar alpha=0", "Next sprite=Blank [selected]" },
            Block(shows[1], "LevelComplete(Clone)").Split('\n').Skip(1).Take(4).Select(l => l.Trim()));
        Assert.Contains("Reserve(Clone) sprite=MuseumL0", shows[2]);
        AssertLocked(shows[3], 2, false);
        AssertLocked(shows[3], 3, true);
        // Level 2 is entered but never solved, so level 3 stays locked in show 3 and is open in
        // show 4, after the DEBUG press.
        AssertLocked(shows[4], 3, false);

        // The last level: three stars, and no Next.
        Assert.DoesNotContain("alpha=0", Block(shows[5], "LevelComplete(Clone)"));
        Assert.Contains("Next sprite=Blank disabled", shows[5]);
        Assert.Contains("LevelSelect(Clone)", shows[6]);
        Assert.Contains("[scene] Hub", Play.After(output, "click Hub"));

        // Read as raw text, so these are exact compact matches. Piece tally, with the first of
        // each part unlocked from the start: tops and middles 1+1+1 = 3, bottoms 1+0+1 = 2.
        var save = File.ReadAllText(play.SaveFile);
        Assert.Contains("\"Level1 (LevelData)\":{\"obtainedStars\":2,\"completed\":true}", save);
        Assert.Contains("\"Level2 (LevelData)\":{\"obtainedStars\":0,\"completed\":false}", save);
        Assert.Contains("\"Level3 (LevelData)\":{\"obtainedStars\":3,\"completed\":true}", save);
        // Level 1 (top, middle, bottom) gives a top and a middle piece; level 3 one of each.
        Assert.Equal((3, 3, 2), (Unlocked(save, "Top"), Unlocked(save, "Middle"), Unlocked(save, "Bottom")));
    }

    [Fact]
    public void KeyboardLevelPlacesRemovesAndDragsTiles()
    {
        using var play = new Play();
        // Reserve 2 holds one vertical tile and reserve 1 three horizontal ones, so clicking 2,2
        // places the held vertical tile and the drag puts a horizontal one on 1,2.
        var shows = Play.Shows(play.Run(Level1 + "click Reserve(Clone)#2; show; click 2,2; drag Reserve(Clone) 1,2; show; " +
            "click Remove(Clone); click 2,2; click 1,2; show; click LevelSelectButton; wait 0.1; show"));

        // The chosen reserve is selected and its tile rides on the cursor.
        Assert.Contains("[selected]", Block(shows[0], "Reserve(Clone)", 2).Split('\n')[0]);
        Assert.Contains("TilePreview(Clone)", Block(shows[0], "Cursor(Clone)"));

        Assert.Equal("Image sprite=ForestVertical", TileImage(shows[1], "2,2"));
        Assert.Contains("Star(Clone) sprite=Star alpha=0.5", Block(shows[1], "2,2"));
        Assert.Contains("grey", Block(shows[1], "Reserve(Clone)", 2).Split('\n')[0]);
        // Reserve 2's only tile is placed, taking it from 1 to 0, and reserve 1 goes from 3 to 2.
        Assert.Contains("Amount text=\"0\"", Block(shows[1], "Reserve(Clone)", 2));
        Assert.Equal("Image sprite=ForestHorizontal", TileImage(shows[1], "1,2"));
        Assert.Contains("Amount text=\"2\"", Block(shows[1], "Reserve(Clone)", 1));

        // Remove mode clears both cells and gives both tiles back.
        Assert.Equal("Image sprite=ForestNone", TileImage(shows[2], "2,2"));
        Assert.Equal("Image sprite=ForestNone", TileImage(shows[2], "1,2"));
        // The appended "\n" makes the match end right after "sprite=Star", so a star still at
        // alpha=0.5 would fail.
        Assert.Contains("Star(Clone) sprite=Star\n", Block(shows[2], "2,2") + "\n");
        Assert.DoesNotContain("grey", Block(shows[2], "Reserve(Clone)", 2));
        Assert.Contains("Amount text=\"1\"", Block(shows[2], "Reserve(Clone)", 2));
        Assert.Contains("Amount text=\"3\"", Block(shows[2], "Reserve(Clone)", 1));

        Assert.Contains("LevelSelect(Clone)", shows[3]);
        Assert.DoesNotContain("PuzzleRenderer", shows[3]);
    }

    [Fact]
    public void TouchLevelDragsTilesInMovesThemAndDropsOutsideBackToStock()
    {
        using var play = new Play();
        // A drop refused by the obstacle leaves nothing held for the drag from the empty 2,2.
        var output = play.Run(Level1 + "drag Reserve(Clone) 2,3; drag 2,2 2,1; drag Reserve(Clone) 1,1; drag 1,1 1,2; drag Reserve(Clone) DropFallback; show", args: "touch");
        var show = Play.Shows(output)[0];

        // Looks only at that command's own output (Step), so a sound from an earlier drag cannot
        // satisfy it.
        void Sounds(string command, string[] played, string[] silent)
        {
            foreach (var sound in played) Assert.Contains("[fmod] play event:/Puzzle/" + sound, Step(output, command));
            foreach (var sound in silent) Assert.DoesNotContain("[fmod] play event:/Puzzle/" + sound, Step(output, command));
        }
        Sounds("drag Reserve(Clone) 1,1", new[] { "TilePickup", "TileRelease" }, new[] { "TileDelete" });
        // Moving a placed tile deletes it from 1,1, picks it up and releases it on 1,2.
        Sounds("drag 1,1 1,2", new[] { "TileDelete", "TilePickup", "TileRelease" }, new string[0]);
        // A drop outside the grid plays no release or delete, and the tile goes back to stock.
        Sounds("drag Reserve(Clone) DropFallback", new[] { "TilePickup" }, new[] { "TileRelease", "TileDelete" });

        Assert.Equal("Image sprite=ForestNone", TileImage(show, "1,1"));
        Assert.Equal("Image sprite=ForestHorizontal", TileImage(show, "1,2"));
        Assert.Equal("Image", TileImage(show, "1,3"));
        Assert.Equal("Image", TileImage(show, "2,1"));
        // 3 less the tile now on 1,2, while the one dropped outside came back, so 2 remain.
        Assert.Contains("Amount text=\"2\"", Block(show, "Reserve(Clone)", 1));
    }

    [Fact]
    public void RefusedTilesLeaveTheCellAndTheStock()
    {
        using var play = new Play();
        // An obstacle, after which nothing is held; the same tile again; a greyed (empty) reserve chosen from the keyboard.
        var show = Play.Shows(play.Run(Level1 + "drag Reserve(Clone) 2,3; click 1,2; click Reserve(Clone); click 1,1; click Reserve(Clone); click 1,1; " +
            "click Reserve(Clone)#2; click 2,1; select Reserve(Clone)#2; press Submit; click 2,2; show"))[0];

        Assert.Equal("Image", TileImage(show, "2,3"));
        Assert.Equal("Image", TileImage(show, "1,2"));
        Assert.Equal("Image sprite=ForestHorizontal", TileImage(show, "1,1"));
        // 3 less the tile on 1,1, and the second, refused drop on that same tile took nothing
        // more.
        Assert.Contains("Amount text=\"2\"", Block(show, "Reserve(Clone)", 1));
        Assert.Equal("Image sprite=ForestVertical", TileImage(show, "2,1"));
        Assert.Equal("Image", TileImage(show, "2,2"));
        // Reserve 2's only tile went to 2,1, so the greyed reserve chosen by Submit placed nothing
        // on 2,2.
        Assert.Contains("Amount text=\"0\"", Block(show, "Reserve(Clone)", 2));
        // The refused tile is still held.
        Assert.Contains("TilePreview(Clone)", Block(show, "Cursor(Clone)"));
    }

    [Fact]
    public void AReplacedTileGoesBackToStock()
    {
        using var play = new Play();
        var show = Play.Shows(play.Run(Level1 + "click Reserve(Clone); click 1,1; click Reserve(Clone)#2; click 1,1; show"))[0];

        // The vertical tile replaces the horizontal one, which returns, so reserve 1 goes 3, 2, 3
        // and reserve 2 goes from 1 to 0.
        Assert.Equal("Image sprite=ForestVertical", TileImage(show, "1,1"));
        Assert.Contains("Amount text=\"3\"", Block(show, "Reserve(Clone)", 1));
        Assert.Contains("Amount text=\"0\"", Block(show, "Reserve(Clone)", 2));
    }

    [Fact]
    public void AFreshStartOpensTheLevelAfterTheCompletedOnes()
    {
        using var play = new Play();
        // The first run ends when its commands run out, and the second reads the save it left.
        play.Run(Level1 + SolveLevel1);
        var show = Play.Shows(play.Run(OpenPuzzle + "show"))[0];

        AssertLocked(show, 1, false);
        AssertLocked(show, 2, false);
        AssertLocked(show, 3, true);
    }
}
