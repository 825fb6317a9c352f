using System;
using System.IO;
using UnityEngine.StandIn;
using UTXmlParser;

/// <summary>
/// One run of the player inside a test: the scene built by the player's own code, the player's
/// commands, and what it prints. PlayerPrefs go to a file of the test's own.
/// </summary>
public sealed class World : IDisposable
{
    readonly StringWriter mOutput = new StringWriter();
    readonly TextWriter mConsole = Console.Out;

    public Session Session { get; }

    /// <summary>PlayerPrefs and the cloud start empty unless the run names their files (GAME_PREFS, GAME_CLOUD).</summary>
    public World()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_PREFS")))
            Settings.PlayerPrefsFile = NewPrefsFile();
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_CLOUD")))
            Settings.CloudFile = NewFile("cloud");
        UnityEngine.Random.InitState(1);
        Console.SetOut(mOutput);
        Session = new Session();
        Session.Start();
    }

    public static string NewPrefsFile() => NewFile("prefs");

    public static string NewFile(string kind) => Path.Combine(Path.GetTempPath(), kind + "-" + Guid.NewGuid().ToString("N") + ".json");

    /// <summary>A copy of the Resources folder (for GAME_RESOURCES) whose Configuration.xml has the text replaced.</summary>
    public static string NewResources(string text, string by)
    {
        string source = Path.Combine(AppContext.BaseDirectory, "Resources"), folder = Path.Combine(Path.GetTempPath(), "resources-" + Guid.NewGuid().ToString("N"));
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(folder, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        string configuration = Path.Combine(folder, "Configuration.xml"), xml = File.ReadAllText(configuration);
        if (!xml.Contains(text)) throw new ArgumentException("not in Configuration.xml: " + text);
        File.WriteAllText(configuration, xml.Replace(text, by));
        return folder;
    }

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

    /// <summary>A template parameter's value, as `print` shows it.</summary>
    public static string Value(string name) => Session.Print(name).Substring(name.Length + 3);

    public static void Set(string name, object value) => TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(name).Value = value;

    public static void Notify(string name) => TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(name).Notify();

    /// <summary>Runs an expression as the XML's would.</summary>
    public static void Run(string expression) => Expression.Create(TemplateRoot.Instance, expression).Execute();

    /// <summary>Runs an expression and returns what it printed.</summary>
    public string Say(string expression)
    {
        int start = mOutput.GetStringBuilder().Length;
        Run(expression);
        return mOutput.ToString().Substring(start);
    }

    public void Dispose()
    {
        Console.SetOut(mConsole);
    }
}
