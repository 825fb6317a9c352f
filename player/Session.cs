using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UTXmlParser;

/// <summary>
/// One run of the game: the scene, started as the engine starts it, and the typed commands that
/// stand for time passing and for the player's fingers.
/// </summary>
public class Session
{
    /// <summary>
    /// Starts the local server for the game's hosts (GAME_SERVER), then builds the scene and runs
    /// its first frame: Awake, OnEnable, then Start.
    /// </summary>
    public void Start()
    {
        GameServer.Start();
        Scene.Build();
        Engine.Frame();
    }

    public void Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;

        string[] words = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
        string command = words[0].ToLowerInvariant();
        string argument = line.Substring(words[0].Length).Trim();
        switch (command)
        {
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            case "press":
                Engine.SetTouch(true, Number(words[1]), Number(words[2]));
                Engine.Frame();
                break;
            case "drag":
                Engine.SetTouch(true, Number(words[1]), Number(words[2]));
                Engine.Frame();
                break;
            case "release":
                Engine.SetTouch(false, Engine.TouchPosition.x, Engine.TouchPosition.y);
                Engine.Frame();
                break;
            case "click":
                Click(argument);
                break;
            case "type":
                Type(words[1], words.Length > 2 ? words[2] : "");
                break;
            case "print":
                Console.WriteLine(Print(argument));
                break;
            case "board":
                Console.Write(Board());
                break;
            case "pause":
                Engine.SetApplicationPause(true);
                Engine.Frame();
                break;
            case "resume":
                Engine.SetApplicationPause(false);
                Engine.Frame();
                break;
            case "quit":
                Engine.Quit();
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>Presses the UI button on the object NAME, else the debug GUI button labelled NAME.</summary>
    static void Click(string name)
    {
        GameObject target = Scene.Find(name);
        if (target != null && UiInput.Click(target))
        {
            Engine.Frame();
            return;
        }
        Engine.GuiClick = name;
        Engine.GuiClickTaken = false;
        Engine.Frame();
        if (!Engine.GuiClickTaken)
            Console.WriteLine("Cannot click " + name + ": no active button takes the click");
    }

    static void Type(string name, string text)
    {
        GameObject target = Scene.Find(name);
        if (target == null || !UiInput.Type(target, text))
            Console.WriteLine("No input field: " + name);
        Engine.Frame();
    }

    /// <summary>A template parameter's value, or an object's active state.</summary>
    public static string Print(string name)
    {
        IParameter parameter = TemplateRoot.Instance == null ? null :
            (IParameter)TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(name) ?? TemplateRoot.Instance.FindTemplate<IParameter>(name);
        if (parameter != null)
            return name + " = " + Format(parameter.Value);

        GameObject target = Scene.Find(name);
        if (target != null)
            return name + " is " + (target.activeInHierarchy ? "active" : "inactive");
        return name + " is not found";
    }

    /// <summary>
    /// The screen's stand-in: each active piece on the board, with its kind, score (a multiplier's
    /// factor, a coin's coins), position in the world and in screen pixels (for press), and state.
    /// </summary>
    public static string Board()
    {
        var text = new StringBuilder();
        Camera camera = MainCameraController.Instance.GameplayCamera;
        foreach (GenerateBase piece in PoolManagerPuck.Instance.GetComponentsInChildren<GenerateBase>())
        {
            Vector3 world = piece.transform.position;
            Vector3 screen = camera.WorldToScreenPoint(world);
            string value = piece is PuckGeneric puck ? puck.Score.ToString() : piece is MultiplyGeneric multiply ? "x" + multiply.XBonusCount
                : piece is ItemGeneric item ? item.CoinsCount + "c" : "-";
            object state = piece.GetType().GetField("State").GetValue(piece);
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} at ({2:0.00}, {3:0.00}) screen ({4:0}, {5:0}) {6}{7}",
                piece.GetType().Name.Replace("Generic", ""), value, world.x, world.y, screen.x, screen.y, state,
                piece is PuckGeneric phantom && phantom.IsPhantomState ? " phantom" : ""));
        }
        return text.Length > 0 ? text.ToString() : "The board is empty\n";
    }

    static string Format(object value)
    {
        switch (value)
        {
            case null: return "null";
            case bool b: return b ? "true" : "false";
            case float f: return f.ToString(CultureInfo.InvariantCulture);
            default: return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
