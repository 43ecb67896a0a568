using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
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

    /// <summary>The game's static fields as a fresh process has them.</summary>
    static readonly (FieldInfo, object)[] Fresh;

    static Play()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Data);
        Fresh = typeof(GameControl2).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t =>
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            })
            .Where(f => !f.IsInitOnly && !f.IsLiteral).Select(f => (f, f.GetValue(null))).ToArray();
    }

    protected Play()
    {
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
        Console.SetOut(output);
        foreach (var (field, value) in Fresh) field.SetValue(null, value);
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

    /// <summary>Waits until every ball is back and the turn is over.</summary>
    protected void Settle()
    {
        for (int i = 0; i < 60 && GameControl2.Instance.readyBalls.Count < GameControl2.Instance.balls.Count; i++) Do("wait 1");
        Do("wait 1");
    }

    protected string StartGame()
    {
        string said = Do("wait 0.5", "tap StartGame");
        return said + Do("wait 1.5");
    }

    protected static RankViewItem Item(string name)
    {
        Transform view = RankView.Current.transform;
        for (int i = 0; i < view.childCount; i++)
            if (view.GetChild(i).name == name) return view.GetChild(i).GetComponent<RankViewItem>();
        return null;
    }
}
