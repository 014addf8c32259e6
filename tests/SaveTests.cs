/*
 * Checks three things about saving. GameManager's save must round-trip level progress, unlocked
 * pieces and customized cups, and an unreadable save must be replaced by the default.
 * SaveLoadManager must keep scene data, previews and slots as files under Save0. One GameManager
 * is built lazily and shared by every test, pointed at a fresh temp folder. Dispose deletes that
 * folder after each test, so each test's first LoadSettings starts from an empty folder.
 */
using System;
using System.IO;
using Xunit;

// Saves, through GameManager and SaveLoadManager on the example's assets, in a save folder of
// this test class's own.
public class SaveTests : IDisposable
{
    private static readonly string Folder = Path.Combine(Path.GetTempPath(), "game-saves-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The variable must be set before GameAssets.Create and the first GameManager.Instance, so it
    /// is set inside the Lazy that every test goes through.
    /// </summary>
    private static readonly Lazy<GameManager> Manager = new Lazy<GameManager>(() =>
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Folder);
        GameAssets.Create();
        return GameManager.Instance;
    });
    private static readonly string SaveFile = Path.Combine(Folder, "Save0", "GameData.json");
    private const string DefaultSave = "{ \"data\" : []}";

    public void Dispose()
    {
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
    }

    [Fact]
    public void ProgressPiecesAndCupsComeBackInALaterLoad()
    {
        var game = Manager.Value;
        game.LoadSettings();
        // With no save present, loading writes the default file.
        Assert.Equal(DefaultSave, File.ReadAllText(SaveFile).Trim());

        game.Levels[0].levelInfo = new LevelData.LevelInfo { obtainedStars = 2, completed = true };
        game.TopPiece[1].Unlocked = true;
        game.AddCustomizedCup(game.TopPiece[1], game.MiddlePiece[0], game.BottomPiece[2], false);
        game.SaveSettings();
        // Clearing the in-memory state makes the asserts below prove the values came back from
        // disk.
        game.Levels[0].levelInfo = default;
        game.TopPiece[1].Unlocked = false;
        game.Cups[0].cupsSaved = default;
        game.LoadSettings();

        Assert.Equal(2, game.Levels[0].levelInfo.obtainedStars);
        Assert.True(game.Levels[0].levelInfo.completed);
        Assert.True(game.TopPiece[1].Unlocked);
        Assert.True(game.Cups[0].cupsSaved.saved);
        // The loaded cup points at the manager's own piece objects, not at equal copies.
        Assert.Same(game.TopPiece[1], game.Cups[0].Top);
        Assert.Same(game.BottomPiece[2], game.Cups[0].Bottom);
        // Only one cup was added, so the second stays unsaved.
        Assert.False(game.Cups[1].cupsSaved.saved);
    }

    [Theory]
    [InlineData("{not json")]
    [InlineData("{\"data\":[{\"Level1 (LevelData)\":\"not an object\"}]}")]
    public void ABrokenSaveFallsBackToTheDefault(string broken)
    {
        var game = Manager.Value;
        // This first load creates the folder and file that the broken text then overwrites.
        game.LoadSettings();
        File.WriteAllText(SaveFile, broken);

        game.LoadSettings();

        Assert.Equal(DefaultSave, File.ReadAllText(SaveFile).Trim());
    }

    [Fact]
    public void SceneSavesPreviewsAndSlotsLiveInTheSaveFolder()
    {
        Manager.Value.LoadSettings();
        var saves = new SaveLoadManager();
        saves.Init();
        Assert.True(SaveLoadManager.HasData(0));
        Assert.False(SaveLoadManager.HasData(3));

        // LoadScene does not return a temp save; it reaches Scene_Hub.json only once the ordinary
        // save of another scene is written.
        saves.SaveScene("Hub", "kept for later", tempSave: true);
        Assert.Equal("", saves.LoadScene("Hub"));
        saves.SaveScene("PuzzleGame", "level 2");
        Assert.Equal("kept for later", File.ReadAllText(Path.Combine(Folder, "Save0", "Scene_Hub.json")));
        // A new SaveLoadManager reads it back, so the scene data is on disk rather than held by
        // one instance.
        Assert.Equal("level 2", new SaveLoadManager().LoadScene("PuzzleGame"));

        Assert.Equal("", SaveLoadManager.GetPreviewData(0));
        File.WriteAllText(Path.Combine(Folder, "Save0", "PreviewData.json"), "slot one");
        Assert.Equal("slot one", SaveLoadManager.GetPreviewData(0));

        saves.DeleteSave(0);
        Assert.False(SaveLoadManager.HasData(0));
    }
}
