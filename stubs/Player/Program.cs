// The start, standing in for the Unity player: it lays out the scene's root objects, runs frames
// and reads typed commands from standard input, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static Transform canvas;

    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        bool quit = false;
        Application.quitting += () => quit = true;
        SetupScene();
        for (string line; !quit && (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            Command(line);
    }

    /// <summary>The scene's root objects, in the scene's order: AppUtils publishes its Instance in Start.</summary>
    public static void SetupScene()
    {
        PlayerLoop.Reset();
        new GameObject("AppUtils").AddComponent<AppUtils>();
        new GameObject("SoundManager").AddComponent<SoundManager>();
        new GameObject("TJSDK").AddComponent<TJSDK>();
        var go = new GameObject("Canvas");
        go.transform.localScale = Vector3.one * 0.01f;
        canvas = go.transform;
        go.AddComponent<MyCanvas>();
    }

    public static void Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w.FirstOrDefault())
        {
            case null: return;
            case "show": Show(); return;
            case "tap": Tap(w[1]); break;
            case "press": PlayerLoop.Press(Number(1), Number(2)); break;
            case "move": PlayerLoop.Move(Number(1), Number(2)); break;
            case "release": PlayerLoop.Release(); break;
            case "wait": PlayerLoop.Wait(Number(1)); return;
            case "key": PlayerLoop.Key(Enum.Parse<KeyCode>(w[1])); break;
            case "pause": PlayerLoop.Pause(true); return;
            case "resume": PlayerLoop.Pause(false); break;
            default: Console.WriteLine("unknown command: " + line); return;
        }
        PlayerLoop.Frame();
    }

    /// <summary>Every active object under the Canvas, with its path, in drawing order.</summary>
    static IEnumerable<(string path, Transform t)> Active(Transform parent, string path)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform t = parent.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            yield return (path + t.name, t);
            foreach (var inner in Active(t, path + t.name + "/")) yield return inner;
        }
    }

    static void Show()
    {
        Console.WriteLine("view: " + MyCanvas.Main.CurrentViewName);
        foreach (var (path, t) in Active(canvas, "").ToArray())
        {
            if (t.GetComponent<Text>() is Text text) Console.WriteLine(path + ": " + text.text);
            if (t.GetComponent<Button>() is Button button) Console.WriteLine(path + " [button]" + (button.interactable ? "" : " [off]"));
        }
    }

    /// <summary>Clicks the topmost active button whose path ends with name.</summary>
    static void Tap(string name)
    {
        var button = Active(canvas, "").Where(a => ("/" + a.path).EndsWith("/" + name)).Select(a => a.t.GetComponent<Button>())
            .LastOrDefault(b => b != null);
        if (button == null) Console.WriteLine("no button " + name);
        else if (button.interactable) button.onClick.Invoke();
    }
}
