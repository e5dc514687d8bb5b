using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program's scenes as the example does, with player prefs in a file of the tests' own.
/// </summary>
public static class World
{
    public static void Start(int scene = 0, bool keepPrefs = false)
    {
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "games-tests-playerprefs.txt");
        if (!keepPrefs) PlayerPrefs.DeleteAll();
        Host.Reset();
        UnityEngine.Random.InitState(1);
        Program.Register();
        Host.LoadScene(scene);
        Host.Step();
    }

    /// <summary>Presses each button for one frame, in turn.</summary>
    public static void Press(params string[] names)
    {
        foreach (string name in names) Program.Hold(name, 1f / 60f);
    }

    /// <summary>Runs frames until done holds, for at most that many seconds.</summary>
    public static void Until(Func<bool> done, float seconds)
    {
        for (int i = Mathf.RoundToInt(seconds * 60); i > 0 && !done(); i--) Host.Step();
        Assert.True(done());
    }

    public static T Get<T>(string path) { return Build.Find(path).GetComponent<T>(); }

    /// <summary>What the program writes while the action runs.</summary>
    public static string Output(Action action)
    {
        TextWriter before = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(before); }
        return output.ToString();
    }
}
