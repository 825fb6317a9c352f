using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's features: the pause menu and the perk buttons of the HUD, the tutorial's pages and
/// the bar tutorial, the shuffle and the nudge with their animators' events and the shuffle's
/// dummy, the undo, the shake, the sound switch of the pause menu, and the achievements' tiers.
/// </summary>
public static partial class Scene
{
    static partial void BuildFeatures()
    {
        GameObject canvas = Find("Canvas"), game = Find("Game"), gameplay = Find("Gameplay");

        GameObject hud = Find("Menu.Hud");
        Button(hud, "Button.Pause");
        foreach (string perk in new[] { "Multiply", "Destroyer", "Bounce" })
            Text(Button(hud, "Button.Perk." + perk), "Text.Perk." + perk);
        var perks = Find("PucksPerkController").GetComponent<PucksPerkController>();
        perks.CountOfMultiplyPerk = perks.CountOfDestroyerPerk = perks.CountOfBouncePerk = 3;

        // The pause menu keeps the game paused while it is open.
        GameObject pause = Menu(canvas, "Menu.Pause");
        pause.AddComponent<WindowPauseController>();
        Button(pause, "Button.Pause.Resume");
        Button(pause, "Button.Pause.Restart");
        Button(pause, "Button.Pause.Home");
        Switch(pause, "Button.Pause.Sound");
        Button(pause, "Button.Pause.Cloud");

        // The first tutorial's pages, the first one shown; the bar's own tutorial.
        GameObject tutorial = Find("Dialog.FirstTutorial");
        var pages = new GameObject[3];
        for (int i = 0; i < pages.Length; i++)
            (pages[i] = Node(tutorial, "Tutorial.Page" + (i + 1))).SetActive(i == 0);
        Button(tutorial, "Button.Tutorial.Left");
        Button(tutorial, "Button.Tutorial.Right");
        Single<TutorialController>(game).Pages = pages;
        Button(Find("Bar"), "Button.Bar.Tutorial");
        Button(Menu(canvas, "Dialog.BarTutorial"), "Button.BarTutorial.Ok");

        // The shuffle and the nudge run under Gameplay, so a pause holds their animators too.
        var prefabs = new GameObject("Prefabs.Features");
        prefabs.SetActive(false);
        GameObject dummy = Obj(prefabs, "PuxDummy", typeof(PuxDummy));
        dummy.GetComponent<PuxDummy>().MySprite = SpriteChild(dummy, "Sprite");
        GameObject shuffleNode = Obj(gameplay, "ShuffleController");
        AnimatorWith(shuffleNode, "show", "0.5", "SecondRun");
        var shuffle = shuffleNode.AddComponent<ShuffleController>();
        shuffle.DummyPux = dummy.GetComponent<PuxDummy>();
        shuffle.BlockScreen = Node(canvas, "Block.Shuffle", typeof(Image));
        shuffle.BlockScreen.SetActive(false);

        GameObject nudgeNode = Obj(gameplay, "NudgeController");
        AnimatorWith(nudgeNode, "show", "0.3", "FirstRun");
        var borders = nudgeNode.AddComponent<BorderShaker>();
        var edge = Find("EdgeSpriteController").GetComponent<EdgeSpriteController>();
        borders.BorderImage = edge.transform;
        borders.ShadowImage = edge.Shadow.transform;
        var nudge = nudgeNode.AddComponent<NudgeController>();
        nudge.BlockerScreen = Node(canvas, "Block.Nudge", typeof(Image));
        nudge.BlockerScreen.SetActive(false);
        nudge.Scaler = Obj(nudgeNode, "BorderScaler", typeof(BorderScaler)).GetComponent<BorderScaler>();
        nudge.Scaler.BorderShakerObject = borders;
        nudge.Scaler.Nudge = nudge;

        Single<SecondChanceController>(game);
        // The background moves with the camera when it shakes.
        Single<ShakeController>(game).shakes = new[] { Find("PoolManagerBackground") };

        // The tiers' thresholds: crowns for King, combos for Master, the score for Champion.
        var achievements = Find("AchievementsController").GetComponent<AchievementsController>();
        int[] kings = { 1, 5, 10, 25, 50 }, masters = { 2, 3, 4, 5, 6 }, champions = { 1000, 5000, 10000, 25000, 50000 };
        foreach (var field in typeof(AchievementsController).GetFields())
            if (field.FieldType == typeof(int) && field.Name.Contains("AchievementPucks"))
            {
                string tier = field.Name.Substring(field.Name.IndexOf("Pucks") + 5);
                int[] levels = tier.StartsWith("King") ? kings : tier.StartsWith("Master") ? masters : champions;
                field.SetValue(achievements, levels[tier[tier.Length - 1] - '1']);
            }
    }
}
