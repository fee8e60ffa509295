// The start: the host's part that Unity's player does. It sets the save folder, loads the
// GamePlay scene, and runs frames and input as typed commands ask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const string Help = "commands: wait S | down X Y | move X Y | up | tap X Y | key space | click PATH [K] | pause | resume | show | quit";

    public static int Main(string[] args)
    {
        // An optional first argument overrides the default GameSave folder under local application
        // data.
        string saveDir = args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameSave");
        Start(saveDir);
        Console.WriteLine(Help);
        string line;
        // Stops at end of input or when Run returns null for quit; empty replies print nothing.
        while ((line = Console.ReadLine()) != null)
        {
            string reply = Run(line);
            if (reply == null) break;
            if (reply.Length > 0) Console.WriteLine(reply);
        }
        return 0;
    }

    // Launches the game with its save under saveDir.
    public static void Start(string saveDir)
    {
        Directory.CreateDirectory(saveDir);
        Application.persistentDataPath = saveDir;
        // The remote settings server's answer, when the save folder holds one.
        string settings = Path.Combine(saveDir, "remote-settings.json");
        // Each top-level value must be a plain JSON value, since it is cast to JValue. The
        // settings are set before the scene is built.
        if (File.Exists(settings))
            foreach (var pair in JObject.Parse(File.ReadAllText(settings)))
                RemoteSettings.Set(pair.Key, ((JValue)pair.Value).Value);
        GamePlayScene.Load();
    }

    // Runs one command; returns what it prints, or null for quit.
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // Missing arguments and unparsable or overflowing numbers reply with Help; any other
        // exception propagates.
        try { return Command(words); }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is OverflowException) { return Help; }
    }

    static string Command(string[] words)
    {
        // Invariant culture, so "1.5" parses the same under any locale.
        float Arg(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            // Runs the engine for S seconds and skips the single extra frame.
            case "wait": EngineLoop.Run(Arg(1)); return "";
            case "down": Input.Press(Arg(1), Arg(2)); break;
            case "move": Input.Move(Arg(1), Arg(2)); break;
            case "up": Input.Release(); break;
            // One frame between press and release lets scripts see the touch held; the frame at
            // the end of Command then sees the release.
            case "tap":
                Input.Press(Arg(1), Arg(2));
                EngineLoop.Frame();
                Input.Release();
                break;
            case "key" when words.Length > 1 && words[1] == "space": Input.PressKey(KeyCode.Space); break;
            // K counts from 1 and picks among buttons whose paths match.
            case "click": return Click(words.Length > 1 ? words[1] : "", words.Length > 2 ? int.Parse(words[2]) : 1);
            case "pause": EngineLoop.Broadcast("OnApplicationPause", true); return "";
            case "resume": EngineLoop.Broadcast("OnApplicationPause", false); return "";
            case "show": return Show();
            case "quit": EngineLoop.Broadcast("OnApplicationQuit"); return null;
            default: return Help;
        }
        // Every input command is followed by one frame so scripts react to it.
        EngineLoop.Frame();
        return "";
    }

    /// <summary>
    /// Joins names from the root with "/", for example Canvas/Bottom/UpgradeBtn.
    /// </summary>
    public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    static IEnumerable<T> Active<T>() where T : Component =>
        EngineLoop.AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());

    static IEnumerable<Button> Clickable() => Active<Button>().Where(b => b.enabled && b.interactable);

    static string Click(string path, int k)
    {
        // Prefixing "/" to both sides matches whole trailing names only: "Btn" does not match
        // UpgradeBtn, but "CloseBtn" matches every panel's close button.
        var buttons = Clickable().Where(b => ("/" + PathOf(b.transform)).EndsWith("/" + path)).ToList();
        if (k < 1 || buttons.Count < k) return "no button " + path + (k > 1 ? " " + k : "");
        // A handler's exception is logged, and the frame still runs.
        try { buttons[k - 1].onClick.Invoke(); }
        catch (Exception e) { Debug.LogException(e); }
        EngineLoop.Frame();
        return "";
    }

    static string OffScreen(Component c)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(c.transform.position);
        // Marks positions outside the screen's pixel rectangle.
        return p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height ? " (off screen)" : "";
    }

    // The screen in words: texts, clickable buttons, the cannon, balls, coins, the Canvas's images,
    // the sounds playing and the GUI labels.
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (var t in Active<Text>().Where(t => t.enabled && t.text.Length > 0))
            sb.AppendLine("text " + PathOf(t.transform) + OffScreen(t) + ": " + t.text);
        foreach (var b in Clickable())
            sb.AppendLine("button " + PathOf(b.transform) + OffScreen(b));
        foreach (var s in Active<Shooter>())
            sb.AppendLine("cannon " + (s.usingBody != null ? s.usingBody.name + " " : "") + s.transform.position);
        foreach (var b in Active<Ball>())
            sb.AppendLine("ball " + b.transform.position + " size " + b.size + " life " + b.Life);
        foreach (var c in Active<DropCoin>())
            sb.AppendLine("coin " + c.transform.position + " value " + c.CoinNum);
        var images = Active<Image>().Where(i => i.enabled).Select(i => (i.transform, i.sprite))
            .Concat(Active<SpriteRenderer>().Where(r => r.enabled).Select(r => (r.transform, r.sprite)));
        foreach (var (path, sprite) in images.Where(i => i.sprite != null).Select(i => (PathOf(i.transform), i.sprite)))
            if (path.StartsWith("Canvas/", StringComparison.Ordinal)) sb.AppendLine("image " + path + ": " + sprite.name);
        foreach (var source in Active<AudioSource>().Where(a => a.isPlaying && a.clip != null))
            sb.AppendLine("sound " + PathOf(source.transform) + ": " + source.clip.name);
        foreach (var label in GUI.labels)
            sb.AppendLine("label " + label);
        // At most two decimals, so 0.5 prints as "0.5" and 1 as "1".
        sb.Append("time scale " + Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture));
        return sb.ToString();
    }
}
