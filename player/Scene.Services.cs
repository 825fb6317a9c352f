using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// The services' part of the scene: the sign-in and cloud-save singletons, the analytics
/// thresholds of AnaliticsController, the deep link that the maker's Android plugin hands over
/// (GAME_DEEP_LINK), the cloud save's load window and guest-data dialog, and the main menu's
/// leaderboard and achievements buttons.
/// </summary>
public static partial class Scene
{
    static partial void BuildServices()
    {
        GameObject game = Find("Game");
        Single<PlayGamesServicesActivating>(game);
        Single<SaveInApp42Template>(game);
        Single<GoogleAnalyticsSender>(game);

        // Each threshold logs its event once, when the value goes past it (ads for undo: reaches it).
        var analytics = Find("AnaliticsController").GetComponent<AnaliticsController>();
        analytics.ScoreEvent = new[] { 100, 500, 1000, 5000 }.Select(n => new PlayerScoreData { Score = n, EventName = "Score" + n }).ToArray();
        analytics.GameSessionEvent = new[] { 1, 5, 10 }.Select(n => new GameSessionData { CountOfSession = n, EventName = "GameSession" + n }).ToArray();
        analytics.GamePlaySessionEvent = new[] { 1, 5, 10 }.Select(n => new GamePlaySessionData { CountOfSession = n, EventName = "GamePlaySession" + n }).ToArray();
        analytics.AdsDataEvent = new[] { 1, 5, 10 }.Select(n => new AdsData { AdsShown = n, EventName = "AdsShown" + n }).ToArray();
        analytics.AdsUndoDataEvent = new[] { 1, 2, 3 }.Select(n => new AdsUndoData { AdsUndoShown = n, EventName = "AdsUndo" + n }).ToArray();

        AndroidPlugins.Answer("GetDeepLink", "GetDeepLink", () => Settings.DeepLink);

        GameObject canvas = Find("Canvas");
        GameObject main = Find("Menu.Main");
        Button(main, "Button.Leaderboard");
        Button(main, "Button.Achievements");

        GameObject load = Menu(canvas, "Dialog.Load");
        var window = load.AddComponent<LoadWindowController>();
        window.Image = Node(load, "Image.Load", typeof(Image));
        window.Description = Text(load, "Text.Load.Description");
        window.Description.SetActive(false);

        GameObject cloud = Menu(canvas, "Dialog.LoadCloud");
        Button(cloud, "Button.LoadCloud.Yes");
        Button(cloud, "Button.LoadCloud.No");
    }
}
