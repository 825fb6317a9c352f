using System;
using System.IO;
using UnityEngine.StandIn;

/// <summary>
/// The start: builds the scene, then reads typed commands from the file named on the command line,
/// or from stdin, until quit or the end of the input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 && args[0] != "-" ? File.OpenText(args[0]) : Console.In;

        var session = new Session();
        session.Start();

        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            session.Execute(line);

        if (!Engine.QuitRequested)
            session.Execute("quit");
        return 0;
    }
}
