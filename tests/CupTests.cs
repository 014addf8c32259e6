using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The cup customizer and its gallery, played through the example.
public class CupTests
{
    /// <summary>A save file that unlocks these pieces, written before the run.</summary>
    private static void Unlock(Play play, params string[] pieces)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(play.SaveFile));
        File.WriteAllText(play.SaveFile, "{\"data\":[" + string.Join(",", pieces.Select(p => "{\"" + p + " (Piece)\":{\"unlocked\":true}}")) + "]}");
    }

    /// <summary>The saved JSON of a cup slot.</summary>
    private static string Cup(Play play, int slot) =>
        JsonDocument.Parse(File.ReadAllText(play.SaveFile)).RootElement.GetProperty("data").EnumerateArray()
            .Select(e => e.EnumerateObject().First()).First(p => p.Name == $"Cup{slot} (Cup)").Value.GetRawText();

    private static int SavedCups(Play play) => Regex.Matches(File.ReadAllText(play.SaveFile), "\"saved\":true").Count;

    [Fact]
    public void TheCustomizerPagesRoundLocksAndSavesOneCupAVisit()
    {
        using var play = new Play();
        Unlock(play, "Top2");
        var shows = Play.Shows(play.Run("wait 2.5; click Create; wait 1; show; click TopPrev; show; click TopNext; click TopNext; show; " +
            "click Save; click TopPrev; click Save; click MainMenu; wait 1; click Create; wait 1; click Save"));

        Assert.Matches(@"TopPieces page=1/3\n +Content\n +PieceImage\(Clone\) sprite=Top1\n +PieceImage\(Clone\) sprite=Top2\n +PieceImage\(Clone\) sprite=Top3\n", shows[0]);
        Assert.Contains("MiddlePieces page=1/3", shows[0]);
        Assert.Equal(3, Regex.Matches(shows[0], @"PieceImage\(Clone\) sprite=Bottom\d").Count);
        Assert.DoesNotContain("Lock", shows[0]);
        Assert.Equal("Save sprite=Blank", Play.Line(shows[0], "Save"));

        // Previous from the first wraps to the last, which is locked.
        Assert.Contains("TopPieces page=3/3", shows[1]);
        Assert.Equal("PieceImage(Clone) sprite=Top3 black", Play.Line(shows[1], "PieceImage(Clone) sprite=Top3"));
        Assert.Contains("TopLock sprite=Lock", shows[1]);
        Assert.Equal("Save sprite=Blank disabled", Play.Line(shows[1], "Save"));

        // Next from the last wraps to the first; the next is Top2, unlocked by the save.
        Assert.Contains("TopPieces page=2/3", shows[2]);
        Assert.DoesNotContain("Lock", shows[2]);
        Assert.Equal("Save sprite=Blank", Play.Line(shows[2], "Save"));

        // The second Save of the first visit replaced its cup (Top2 by Top1); the next visit took the next slot.
        Assert.Contains("\"saved\":true", Cup(play, 1));
        Assert.Equal(Cup(play, 1), Cup(play, 2));
        Assert.Equal(2, SavedCups(play));
    }

    [Fact]
    public void TheGalleryShowsSelectsRemovesAndAddsCups()
    {
        using var play = new Play();
        var output = play.Run("wait 2.5; click Create; wait 1; click Save; click MainMenu; wait 1; click Create; wait 1; click Save; " +
            "click Gallery; wait 1; show; click CupButton(Clone); click CupButton(Clone)#2; show; click Remove; show; click Remove; click Edit; " +
            "click AddCup(Clone); wait 1; show");
        var shows = Play.Shows(output);

        Assert.Equal(2, Regex.Matches(shows[0], @"CupButton\(Clone\) sprite=4x12\n").Count);
        Assert.Contains("AddCup(Clone)", shows[0]);
        Assert.Equal("Remove sprite=Blank disabled", Play.Line(shows[0], "Remove"));
        Assert.Equal("Edit sprite=Blank disabled", Play.Line(shows[0], "Edit"));

        // The second click moves the highlight from the first cup to the second.
        var cups = shows[1].Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("CupButton") || l.StartsWith("Highlight"));
        Assert.Equal(new[] { "CupButton(Clone) sprite=4x12", "CupButton(Clone) sprite=4x12 [selected]", "Highlight sprite=Highlight" }, cups);
        Assert.Equal("Remove sprite=Blank", Play.Line(shows[1], "Remove"));
        Assert.Equal("Edit sprite=Blank", Play.Line(shows[1], "Edit"));

        // Nothing is selected after a removal, so Remove and Edit are off.
        Assert.Single(Regex.Matches(shows[2], @"CupButton\(Clone\)"));
        Assert.DoesNotContain("Highlight", shows[2]);
        Assert.Contains("disabled", Play.Line(shows[2], "Remove"));
        Assert.Contains("disabled", Play.Line(shows[2], "Edit"));
        Assert.Equal(1, SavedCups(play));
        Assert.StartsWith("[CustomizationMenu]", shows[3]);
    }

    [Fact]
    public void EditingFromTheGalleryChangesThatCupAndLeavingEndsTheEdit()
    {
        using var play = new Play();
        Unlock(play, "Middle2");
        var shows = Play.Shows(play.Run("wait 2.5; click Create; wait 1; click Save; click Gallery; wait 1; click CupButton(Clone); click Edit; wait 1; " +
            "click MiddleNext; click Save; click Gallery; wait 1; click CupButton(Clone); click Edit; wait 1; show; " +
            "click MainMenu; wait 1; click Create; wait 1; show"));

        // The edited cup now has Middle2, and no other cup was added.
        Assert.Contains("TopPieces page=1/3", shows[0]);
        Assert.Contains("MiddlePieces page=2/3", shows[0]);
        Assert.Equal(1, SavedCups(play));

        // Left through Main menu, the next visit starts a new cup.
        Assert.Contains("MiddlePieces page=1/3", shows[1]);
    }

    [Fact]
    public void ARemovedCupStaysRemovedAndOnlyTheCupsChosenChange()
    {
        using var play = new Play();
        Unlock(play, "Middle2");
        // Cup 1 with Middle1 and cup 2 with Middle2; cup 1 removed.
        play.Run("wait 2.5; click Create; wait 1; click Save; click MainMenu; wait 1; click Create; wait 1; click MiddleNext; click Save; " +
            "click Gallery; wait 1; click CupButton(Clone); click Remove");
        var middle2 = Cup(play, 2);
        // A new run: cup 2 edited back to Middle1, then a new cup saved twice, the second time with Middle2.
        var shows = Play.Shows(play.Run("wait 2.5; click Gallery; wait 1; show; click CupButton(Clone); click Edit; wait 1; " +
            "click MiddlePrev; click Save; click Save; click MiddleNext; click Save"));

        Assert.Single(Regex.Matches(shows[0], @"CupButton\(Clone\)"));
        Assert.NotEqual(middle2, Cup(play, 2));
        Assert.Equal(middle2, Cup(play, 1));
        Assert.Equal(2, SavedCups(play));
    }

    [Fact]
    public void ACupImageStacksBottomMiddleTop()
    {
        static Sprite Plain(Color color)
        {
            var texture = new Texture2D(2, 2);
            for (int i = 0; i < 4; i++) texture.SetPixel(i % 2, i / 2, color);
            return Sprite.Create(texture, new Rect(0, 0, 2, 2), Vector2.zero);
        }

        Color bottom = new Color(0, 0, 1), middle = new Color(0, 1, 0), top = new Color(1, 0, 0);
        var merged = SpriteMerger.Merge(Plain(bottom), Plain(middle), Plain(top)).texture;

        Assert.Equal((2, 6), (merged.width, merged.height));
        Assert.Equal(new[] { bottom, bottom, middle, middle, top, top }, Enumerable.Range(0, 6).Select(y => merged.GetPixel(1, y)));
    }
}
