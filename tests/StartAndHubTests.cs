/*
 * Drives the example through Play scripts of semicolon-separated commands and checks the text log
 * they produce: scene loads, FMOD bus volumes and events, and the snapshots each show prints.
 * Play.Shows, Play.After and Play.Line pick out the snapshots, the log after a command, and one
 * object's line from a snapshot. Most scripts start with ToHub so the splash has finished and the
 * Hub is up.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The start, the hub, audio and the AR tracker, played through the example.
public class StartAndHubTests
{
    /// <summary>
    /// Two seconds is past the point the splash test below expects the Hub in place.
    /// </summary>
    private const string ToHub = "wait 2; ";

    [Fact]
    public void TheSplashWaitsForItsAnimationThenLoadsTheHubOnceBehindTheLoadingScreen()
    {
        using var play = new Play();
        // Snapshots fall at 0.9, 1.2 and 2.2 seconds: the loading screen appears between the first
        // two, and the Hub stands without it by the third.
        var output = play.Run("wait 0.9; show; wait 0.3; show; wait 1; show");

        var shows = Play.Shows(output);
        Assert.StartsWith("[Splashscreen]", shows[0]);
        Assert.DoesNotContain("LoadingScreen", shows[0]);
        Assert.StartsWith("[Splashscreen]", shows[1]);
        Assert.Contains("  LoadingScreen", shows[1]);
        Assert.StartsWith("[Hub]", shows[2]);
        Assert.DoesNotContain("LoadingScreen", shows[2]);
        // The Hub scene must load exactly once.
        Assert.Single(Regex.Matches(output, @"\[scene\] Hub"));
    }

    [Fact]
    public void MusicAndSoundButtonsToggleTheUserMuteAndTheOptionsPanelOpensAndCloses()
    {
        using var play = new Play();
        var output = play.Run(ToHub + "click btnMusica; click btnSounds; click btnOptions; show; click btnMusica; click btnOptions; show; click Exit; show");

        var muted = Play.After(output, "click btnSounds");
        // Muting sounds sets the SFX bus to 0, and the log after that click also holds the click
        // event.
        Assert.Contains("[fmod] bus:/SFX volume 0", muted);
        Assert.Contains("[fmod] play event:/UI/Click", muted);
        var shows = Play.Shows(output);
        Assert.Equal("btnOptions sprite=Blank Active=true", Play.Line(shows[0], "btnOptions"));
        Assert.Equal("btnMusica sprite=Blank Active=true", Play.Line(shows[0], "btnMusica"));
        Assert.Equal("btnSounds sprite=Blank Active=true", Play.Line(shows[0], "btnSounds"));
        // The second music click turns the Music bus back up to 1.
        Assert.Contains("[fmod] bus:/Music volume 1", Play.After(output, "click btnMusica"));
        Assert.Equal("btnMusica sprite=Blank Active=false", Play.Line(shows[1], "btnMusica"));
        Assert.Equal("btnOptions sprite=Blank Active=false", Play.Line(shows[1], "btnOptions"));
        Assert.Contains("[application] quit", output);
        // Three show commands give only two snapshots: the one after Exit yields none.
        Assert.Equal(2, shows.Length);
    }

    [Fact]
    public void HubButtonsGrowOnHoverAndLoadTheirScenes()
    {
        using var play = new Play();
        var output = play.Run(ToHub + "enter Gallery; show; exit Gallery; select Gallery; select Puzzle; show; click ARTracker; show; "
            + "wait 1; click Back; wait 0.1; click QuickPuzzle; wait 0.1; press DEBUG To Hub; wait 0.1; click QuickCreate; wait 0.1");

        var shows = Play.Shows(output);
        Assert.Equal("Gallery sprite=Blank scale=1.2", Play.Line(shows[0], "Gallery"));
        // Leaving the button drops the scale; selecting Gallery and then Puzzle leaves the grown,
        // selected look on Puzzle alone.
        Assert.Equal("Gallery sprite=Blank", Play.Line(shows[1], "Gallery"));
        Assert.Equal("Puzzle sprite=Blank scale=1.2 [selected]", Play.Line(shows[1], "Puzzle"));
        Assert.Contains("[fmod] play event:/UI/GameSelection", Play.After(output, "click ARTracker"));
        Assert.Contains("  LoadingScreen", shows[2]);
        var scenes = Regex.Matches(output, @"\[scene\] (\w+)").Select(m => m.Groups[1].Value);
        // Back, QuickPuzzle, the DEBUG To Hub button and QuickCreate each add one scene load to
        // this sequence.
        Assert.Equal(new[] { "Splashscreen", "Hub", "ImageTracking", "Hub", "PuzzleGame", "Hub", "CustomizationMenu" }, scenes);
    }

    [Fact]
    public void TheImageTrackerReportsItsImageFoundAndLost()
    {
        using var play = new Play();
        var output = play.Run(ToHub + "click ARTracker; wait 1; track ImageTarget found; track ImageTarget lost");

        Assert.Contains("tracker [ImageTarget] Found!", Play.After(output, "track ImageTarget found"));
        Assert.Contains("tracker [ImageTarget] Lost!", Play.After(output, "track ImageTarget lost"));
    }

    [Fact]
    public void BothBusesAreSilentDuringALoadAndThenFollowTheUserMute()
    {
        using var play = new Play();
        var output = play.Run(ToHub + "click btnMusica; click ARTracker; wait 1");

        var during = Play.After(output, "click ARTracker");
        // The text is cut at the next command so only output from the load itself is checked.
        during = during.Substring(0, during.IndexOf("> wait 1"));
        Assert.Contains("[fmod] bus:/Music volume 0", during);
        Assert.Contains("[fmod] bus:/SFX volume 0", during);
        var after = Play.After(output, "wait 1");
        // Lines are split on '\n' and matched exactly; the two lines right after the ImageTracking
        // scene line show Music kept muted by the user and SFX back at 1.
        var lines = after.Split('\n').SkipWhile(l => l != "[scene] ImageTracking").ToArray();
        Assert.Equal("[fmod] bus:/Music volume 0", lines[1]);
        Assert.Equal("[fmod] bus:/SFX volume 1", lines[2]);
    }
}
