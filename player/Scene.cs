using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// What the game's scene held, built in code: the objects, their components and the inspector
/// values that the code reads. Art is blank. The roots are built inactive and activated together
/// at the end, so every inspector value is in place before Awake, as when the engine loads a scene.
/// </summary>
public static partial class Scene
{
    static readonly List<GameObject> sRoots = new List<GameObject>();

    public static void Build()
    {
        sRoots.Clear();
        BuildCanvas();
        BuildGame();
        BuildFeatures();
        BuildServices();
        BuildMarket();
        BuildWeb();
        BuildDebug();
        BuildStart();
        foreach (GameObject root in sRoots)
            root.SetActive(true);
    }

    /// <summary>The game's objects: cameras, singletons, pools and their prefabs (Scene.Game.cs).</summary>
    static partial void BuildGame();

    /// <summary>Undo, shuffle, nudge, pause, tutorial and the other game features (Scene.Features.cs).</summary>
    static partial void BuildFeatures();

    /// <summary>Sign-in, cloud save, leaderboards, achievements and analytics (Scene.Services.cs).</summary>
    static partial void BuildServices();

    /// <summary>The market, ads, share and notifications (Scene.Market.cs).</summary>
    static partial void BuildMarket();

    /// <summary>Feedback, the update check and the offline texts (Scene.Web.cs).</summary>
    static partial void BuildWeb();

    /// <summary>The debug screens' GUI buttons.</summary>
    static void BuildDebug()
    {
        GameObject game = Find("Game");
        Obj(game, "TEST", typeof(TEST));
        Obj(game, "Test", typeof(Test));
    }

    /// <summary>What starts the game, made last so that it starts last (Scene.Game.cs).</summary>
    static partial void BuildStart();

    /// <summary>The menus, dialogs and panels of the canvas (Scene.Menus.cs).</summary>
    static partial void BuildMenus(GameObject canvas);

    /// <summary>The game's own UI nodes on the canvas (Scene.Game.cs).</summary>
    static partial void BuildGameUi(GameObject canvas);

    /// <summary>Any object by name, active or not: the first made.</summary>
    public static GameObject Find(string name) =>
        Engine.Components<Transform>(true).Select(t => t.gameObject).FirstOrDefault(go => go.name == name);

    #region Builders

    /// <summary>A root object, inactive until the whole scene is built.</summary>
    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        sRoots.Add(go);
        return go;
    }

    static GameObject Node(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.AddComponent<RectTransform>();
        foreach (Type type in components)
            go.AddComponent(type);
        return go;
    }

    static GameObject Button(GameObject parent, string name) => Node(parent, name, typeof(Image), typeof(Button));

    /// <summary>A menu, dialog or panel: hidden until a command shows it.</summary>
    static GameObject Menu(GameObject parent, string name)
    {
        GameObject go = Node(parent, name);
        go.SetActive(false);
        return go;
    }

    static GameObject Text(GameObject parent, string name) => Node(parent, name, typeof(Text));

    #endregion

    #region The canvas: the template tree and the UI nodes that the XML binds

    static void BuildCanvas()
    {
        GameObject canvas = Root("Canvas");
        canvas.AddComponent<RectTransform>();

        BuildMenus(canvas);
        BuildGameUi(canvas);

        var root = canvas.AddComponent<TemplateRoot>();
        root.Configuration = Resources.Load<TextAsset>("Configuration");
    }

    #endregion
}
