using System;
using System.IO;
using UnityEngine.StandIn;

/// <summary>
/// One run of the player inside a test: the scene built by the player's own code, the player's
/// commands, and what it prints. PlayerPrefs go to a file of the test's own.
/// </summary>
public sealed class World : IDisposable
{
    readonly StringWriter mOutput = new StringWriter();
    readonly TextWriter mConsole = Console.Out;

    public Session Session { get; }

    /// <summary>PlayerPrefs start empty unless the run names a file (GAME_PREFS).</summary>
    public World()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_PREFS")))
            Settings.PlayerPrefsFile = NewPrefsFile();
        UnityEngine.Random.InitState(1);
        Console.SetOut(mOutput);
        Session = new Session();
        Session.Start();
    }

    public static string NewPrefsFile() => Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

    /// <summary>Everything printed since the world started.</summary>
    public string Output => mOutput.ToString();

    /// <summary>Runs player commands and returns what they printed.</summary>
    public string Do(params string[] lines)
    {
        int start = mOutput.GetStringBuilder().Length;
        foreach (string line in lines)
            Session.Execute(line);
        return mOutput.ToString().Substring(start);
    }

    public string Print(string name) => Session.Print(name);

    public void Dispose()
    {
        Console.SetOut(mConsole);
    }
}
