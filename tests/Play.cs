using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Runs the example as a player would: a fresh process fed commands on standard input, with its
/// own save folder. Returns what it printed.
/// </summary>
public sealed class Play : IDisposable
{
    public string SaveFolder { get; } = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public string Run(string commands, string args = "")
    {
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Example.dll")}\" {args}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        start.Environment["PERSISTENT_DATA_PATH"] = SaveFolder;
        using var process = Process.Start(start);
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(commands.Replace("; ", "\n").Replace(";", "\n") + "\n");
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(60000), "the example did not end");
        Assert.Equal("", error.Result);
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("error:", output);
        return output;
    }

    /// <summary>The part of the output after the last line that echoes this command.</summary>
    public static string After(string output, string command) =>
        output.Substring(output.LastIndexOf("> " + command + "\n", StringComparison.Ordinal));

    /// <summary>What each `show` printed, in order.</summary>
    public static string[] Shows(string output) =>
        output.Split("> show\n").Skip(1).Select(block => block.Split("\n> ")[0]).ToArray();

    /// <summary>The line of a `show` that names this object, from the last show before this point.</summary>
    public static string Line(string output, string name) =>
        output.Split('\n').Last(l => l.TrimStart().StartsWith(name + " ") || l.Trim() == name).Trim();

    public string SaveFile => Path.Combine(SaveFolder, "Save0", "GameData.json");

    public void Dispose()
    {
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}
