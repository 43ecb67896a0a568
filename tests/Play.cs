using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty stored data and a fresh scene laid out by the start, and plays it
/// with the start's typed commands.
/// </summary>
public abstract class Play : IDisposable
{
    static readonly string Data = Path.Combine(Path.GetTempPath(), "brickgame-tests-" + Environment.ProcessId);
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Play()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Data);
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
        Console.SetOut(output);
        Program.SetupScene();
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>Runs the commands and returns what they printed.</summary>
    protected string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (var c in commands) Program.Command(c);
        return output.ToString().Substring(start);
    }

    /// <summary>
    /// Fires the volley at a point of the board (origin at its centre): a press 100 below the shot
    /// position, on the line mirrored from the target, and a release.
    /// </summary>
    protected string ShootAt(float x, float y, float wait)
    {
        Vector2 shot = GameControl2.Instance.readyBalls[0].transform.localPosition;
        float k = 100 / (y - shot.y);
        string press = FormattableString.Invariant($"{shot.x + k * (x - shot.x) + 360} {shot.y - 100 + 640}");
        return Do("press " + press, "release", "wait " + wait);
    }

    protected string ShootUp(float wait = 5) => ShootAt(GameControl2.Instance.readyBalls[0].transform.localPosition.x, 640, wait);

    /// <summary>An interrupted game in the progress files, with the guide done: rows "Y|X|maxHP|hp|name".</summary>
    protected static void Saved(int passRow, int balls, string boxes, string props = "", bool revived = false)
    {
        NewPlayControl.NewPlayer = false;
        File.WriteAllText(Application.persistentDataPath + "/GameProgress", $"{passRow}\n0|-385\n{balls}\n{revived}\n0\n");
        File.WriteAllText(Application.persistentDataPath + "/GameProgressBox", boxes);
        File.WriteAllText(Application.persistentDataPath + "/GameProgressProp", props);
    }

    protected string StartGame()
    {
        string said = Do("wait 0.5", "tap StartGame");
        return said + Do("wait 1.5");
    }

    protected static int[] Boxes() => GameControl2.Instance.boxes.Select(b => b.hp).ToArray();
}
