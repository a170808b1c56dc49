using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh launch through the player's scenes and loop: engine, stand-ins and a temporary prefs file new.
/// </summary>
public sealed class Launch
{
    public readonly string prefs;
    static readonly StringWriter output = new StringWriter();

    /// <param name="saved">The prefs file, one key=value a line.</param>
    /// <param name="beforeBoot">Runs after the boot scene is built, before its first frame.</param>
    public Launch(string saved = "", Action beforeBoot = null, string prefs = null, int width = 1080, int height = 1920)
    {
        this.prefs = prefs ?? Path.GetTempFileName();
        if (prefs == null) File.WriteAllText(this.prefs, saved.Replace(' ', '\n'));
        output.GetStringBuilder().Clear();
        Console.SetOut(output);
        Player.Launch(this.prefs, 1, width, height);
        beforeBoot?.Invoke();
        Player.Settle();
    }

    /// <summary>Straight into a new game.</summary>
    public static Launch Game() => new Launch("InputName=True").Run("B_Start");

    /// <summary>The next launch on the same prefs, after this one has quit.</summary>
    public Launch Relaunch()
    {
        if (!Engine.quit) Player.Run("quit");
        return new Launch(prefs: prefs);
    }

    public Launch Run(params string[] commands)
    {
        foreach (string c in commands) Player.Run(c);
        return this;
    }

    /// <summary>What was printed since the last call.</summary>
    public string Output()
    {
        string s = output.ToString();
        output.GetStringBuilder().Clear();
        return s;
    }

    public static int Count(string text, string line) => text.Split('\n').Count(l => l.Trim() == line);

    public static int[] Board => C_Game.instance.tileList.Select(t => t.GetNumber()).ToArray();

    /// <summary>Sets all 25 cells through Tile.SetNumber, row by row.</summary>
    public static void SetBoard(string cells)
    {
        int[] n = cells.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        for (int i = 0; i < Value.MAX_TILE; i++) C_Game.instance.tileList[i].SetNumber(n[i], true);
    }

    public static bool Open(GameObject popup) => popup.activeInHierarchy;

    /// <summary>Runs frames until the condition holds; false if it never does.</summary>
    public static bool FramesUntil(Func<bool> condition)
    {
        for (int i = 0; i < 600; i++)
        {
            if (condition()) return true;
            Engine.Frame();
        }
        return false;
    }
}
