using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of a launch: loads the boot scene, runs frames, takes typed commands and prints
/// the screen. The tests drive the game through it too.
/// </summary>
public static class Player
{
    /// <summary>At most this many frames after a command: ten seconds of play.</summary>
    const int MaxFrames = 600;

    public static void Launch(string prefs, int seed, int screenWidth = 1080, int screenHeight = 1920)
    {
        Engine.Reset(screenWidth, screenHeight);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.path = prefs;
        UnityEngine.Random.InitState(seed);
        Application.platform = RuntimePlatform.Android;
        Scenes.Register();
        Engine.Load("01. Load");
    }

    /// <summary>Runs frames until no start, wait or tween is pending, or until a popup opens.</summary>
    public static void Settle()
    {
        var open = Scenes.popups.Where(p => p.activeInHierarchy).ToList();
        for (int i = 0; i < MaxFrames && Engine.busy && !Engine.paused && !Engine.quit; i++)
        {
            Engine.Frame();
            if (Scenes.popups.Any(p => p.activeInHierarchy && !open.Contains(p))) break;
        }
    }

    /// <summary>Carries out one typed command, then settles.</summary>
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "": break;
            case "type":
                var field = Engine.Live<InputField>().FirstOrDefault();
                if (field != null) field.text = arg;
                break;
            case "escape": Engine.Press(KeyCode.Escape, arg == "" ? 1 : int.Parse(arg)); break;
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); break;
            case "wait":
                for (float t = float.Parse(arg, CultureInfo.InvariantCulture); t > 0; t -= Engine.FrameTime)
                    Engine.Frame();
                break;
            case "quit":
                Engine.Quit();
                break;
            default:
                Click(words[0], arg);
                break;
        }
        Settle();
    }

    /// <summary>Calls a public method of an active behaviour, as a button's OnClick does.</summary>
    static void Click(string name, string arg)
    {
        foreach (var b in Engine.Behaviours().Where(b => b.isActiveAndEnabled))
        {
            var method = b.GetType().GetMethod(name);
            if (method == null) continue;
            var parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? new object[0]
                : new[] { parameters[0].ParameterType == typeof(int) ? (object)int.Parse(arg) : arg };
            method.Invoke(b, args);
            return;
        }
        Console.WriteLine("no button " + name);
    }

    /// <summary>The scene and screen size, the board, every active text and the open popups.</summary>
    public static string Screen()
    {
        var s = new StringBuilder("== " + Engine.sceneName + " == " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height + "\n");
        var board = Engine.Live<C_Game>().FirstOrDefault();
        if (board != null && board.tileList.Count == Value.MAX_TILE)
            for (int row = 0; row < 5; row++)
                s.AppendLine(string.Join(" ", board.tileList.Skip(row * 5).Take(5).Select(t => t.GetNumber() == 0 ? "." : t.GetNumber().ToString()).Select(n => n.PadLeft(2))));
        foreach (var text in Engine.Live<Text>())
            s.AppendLine(text.gameObject.name + ": " + text.text);
        foreach (var field in Engine.Live<InputField>())
            s.AppendLine(field.gameObject.name + ": [" + field.text + "]");
        var open = Scenes.popups.Where(p => p.activeInHierarchy).Select(p => p.name).ToList();
        if (open.Count > 0) s.AppendLine("open: " + string.Join(", ", open));
        return s.ToString();
    }
}
