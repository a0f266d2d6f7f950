// Runs the example as a user does: a process with its own $HOME, commands typed on standard
// input, the printed screens read back.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each Start owns a new temporary Home. Running one Start again reuses its save file, which the
/// carry-over tests rely on.
/// </summary>
public class Start
{
    public readonly string Home = Directory.CreateTempSubdirectory("game-home").FullName;
    public string Errors = "";

    /// <summary>
    /// The save path lies under the overridden HOME, so each Start's save stays in its own folder.
    /// </summary>
    public string SaveFile { get { return Path.Combine(Home, ".config", "unity3d", "Game", "SaveData.sd"); } }

    // The commands that take a first drive through the tutorial's four stops.
    public const string Tutorial = "wait 3\npress RightArrow\nwait 2\npress UpArrow\nwait 2\npress DownArrow\nwait 2\npress LeftArrow\n";
    /// <summary>
    /// ToMap yields three screens, so a command appended after it gets index 3.
    /// </summary>
    public const string ToMap = "wait 3\npress Space\nwait 5\n";

    // The screens printed, one a command.
    public List<string> Run(string input, string args = "")
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.Environment["HOME"] = Home;
        using var process = Process.Start(info);
        // Standard error is read asynchronously while standard output is read to the end, so
        // neither pipe can fill and stall the process.
        var errors = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(input);
        // Closing standard input marks the end of the commands.
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        // Fails the test if the process runs longer than two minutes.
        Assert.True(process.WaitForExit(120000));
        Errors = errors.Result;
        // The lookahead splits before each "--- " line and keeps the marker with its screen. Any
        // text before the first marker is dropped by the filter.
        return Regex.Split(output, "(?m)^(?=--- )").Where(screen => screen.StartsWith("--- ")).ToList();
    }

    public static float[] Camera(string screen)
    {
        var m = Regex.Match(screen, @"camera \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");
        return new[] { float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value) };
    }

    public static float Distance(string a, string b)
    {
        float[] p = Camera(a), q = Camera(b);
        return (float)Math.Sqrt(Math.Pow(p[0] - q[0], 2) + Math.Pow(p[1] - q[1], 2) + Math.Pow(p[2] - q[2], 2));
    }

    /// <summary>
    /// Only a whole line indented by two spaces matches, so "0" matches a line that is just "  0",
    /// not any zero on the screen.
    /// </summary>
    public static bool Shows(string screen, string text) { return screen.Contains("\n  " + text + "\n"); }

    /// <summary>
    /// Reads a single-digit life count and fails when the screen has no life bar.
    /// </summary>
    public static int Lives(string screen) { return int.Parse(Regex.Match(screen, @"life bar: (\d) of 5").Groups[1].Value); }
}
