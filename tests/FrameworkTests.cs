/*
 * Checks the template framework the game is built on: the tree of templates made from
 * Configuration.xml, parameter parsing and literals, and storages that persist between runs. It
 * also covers button expressions, menus, dialogs and panels, UI bound to parameters, animations
 * and tweens, timers and routes, audio, and the calls out to the application. Each test runs in
 * Isolated.Run, some with settings such as GAME_PREFS, GAME_LANGUAGE, GAME_HOSTS or
 * GAME_RESOURCES; NewResources is given a piece of the configuration and the text to put in its
 * place. The World's click, wait and quit commands drive a run and world.Print reads it back.
 * Calls such as opening a URL or quitting appear as lines in the command output, which the tests
 * search.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Alvonor.Core;
using UnityEngine;
using UnityEngine.UI;
using UTXmlParser;
using Xunit;
using static World;

/// <summary>The template tree from Configuration.xml, its parameters, storage, buttons and expressions.</summary>
public class FrameworkTests
{
    /// <summary>
    /// Building the tree makes the storage, identity and field templates findable, and the start
    /// trigger leaves only the main menu shown.
    /// </summary>
    [Fact]
    public void TheTreeIsBuiltFromTheConfigurationAndTheStartTriggerRuns() => Isolated.Run(() =>
    {
        using var world = new World();

        Assert.NotNull(TemplateRoot.Instance.FindTemplate<TemplateUtStorage>("Storage.Local"));
        Assert.Equal("comexamplegame", TemplateRoot.Instance.FindTemplate<TemplateUtIdentity>().ProductIdNormalized);
        Assert.Equal("https://twitter.com/example", TemplateRoot.Instance.FindTemplate<TemplateUtField>("Field.Social").Pairs["twitter"]);
        // Ut.Trigger onstart: Ui.Menu.Show('Menu.Main')
        Assert.Equal("Menu.Main is active", world.Print("Menu.Main"));
        Assert.Equal("Menu.Loose is inactive", world.Print("Menu.Loose"));
    });

    /// <summary>
    /// Unknown tags, named or not, and menus bound to a node that does not exist are skipped
    /// without stopping the build.
    /// </summary>
    [Fact]
    public void ATagWithNoTemplateTypeOrNoBoundNodeIsSkippedAndTheRestIsBuilt() => Isolated.Run(() =>
    {
        using var world = new World();

        // Menu.Missing is not in the tree, yet the start trigger still ran.
        Assert.Null(TemplateRoot.Instance.FindTemplate("Menu.Missing"));
        Assert.Equal("Menu.Main is active", world.Print("Menu.Main"));
    }, "GAME_RESOURCES=" + NewResources("<Ut.More.Games name=\"moreGames\"/>",
        "<Ut.More.Games name=\"moreGames\"/><Ut.Missing/><Ut.Missing name=\"Missing\"/><Ui.Menu bind=\"Node.Missing\"/><Ui.Menu name=\"Menu.Missing\" bind=\"Node.Missing\"/>"));

    /// <summary>
    /// A parameter changed in one run and written on quit is read back by the next run from the
    /// same prefs file.
    /// </summary>
    [Fact]
    public void AStoredParameterKeepsItsChangedValueInTheNextRun()
    {
        string prefs = "GAME_PREFS=" + World.NewPrefsFile();
        Isolated.Run(() =>
        {
            using var world = new World();
            // Button.Sound switches the sound volume to 0, and quit writes it out.
            world.Do("click Button.Sound", "quit");
            Assert.Equal("Parameter.System.Volume.Sound = 0", world.Print("Parameter.System.Volume.Sound"));
        }, prefs);
        Isolated.Run(() =>
        {
            using var world = new World();
            Assert.Equal("Parameter.System.Volume.Sound = 0", world.Print("Parameter.System.Volume.Sound"));
        }, prefs);
    }

    /// <summary>
    /// One button's expression sets a parameter, fires a notifier and shows a menu in a single
    /// click.
    /// </summary>
    [Fact]
    public void AButtonRunsItsExpressionSetNotifyAndShow() => Isolated.Run(() =>
    {
        using var world = new World();
        TemplateBase root = TemplateRoot.Instance;
        // Changed first, so that the Restart button's Set back to AWESOME! can be seen.
        root.FindTemplate<TemplateUtParameter>("Parameter.Loose.Phrase").Value = "NEW RECORD";
        int notified = 0;
        // Counts the notifier's calls; exactly one is expected.
        root.FindTemplate<TemplateUtNotifier>("Gameplay.Restart").OnNotify += parameter => notified++;
        // The loss menu is shown directly, so Restart's Show of the main menu has a menu to
        // replace.
        Expression.Create(root, "Ui.Menu.Show('Menu.Loose')").Execute();

        world.Do("click Button.Restart");

        Assert.Equal("Parameter.Loose.Phrase = AWESOME!", world.Print("Parameter.Loose.Phrase"));
        Assert.Equal(1, notified);
        Assert.Equal("Menu.Main is active", world.Print("Menu.Main"));
        Assert.Equal("Menu.Loose is inactive", world.Print("Menu.Loose"));
    });

    /// <summary>
    /// Parameter.Parse returns the first type the text reads as: int, then long, float, bool, and
    /// otherwise the string.
    /// </summary>
    [Fact]
    public void DigitsParseAsIntUnlessTheyOverflow()
    {
        Assert.Equal(5, Parameter.Parse("5"));
        // 12345678901 is above int.MaxValue (2147483647), so it comes back as a long.
        Assert.Equal(12345678901L, Parameter.Parse("12345678901"));
        Assert.Equal(2.5f, Parameter.Parse("2.5"));
        Assert.Equal(true, Parameter.Parse("True"));
        Assert.Equal("abc", Parameter.Parse("abc"));
        // Null parses to an empty string.
        Assert.Equal(string.Empty, Parameter.Parse(null));
        // An empty value read through ValueAsLong is 0.
        Assert.Equal(0L, new ParameterBase("Empty", string.Empty).ValueAsLong);
    }

    [Fact]
    public void ALiteralFillsItsPlaceholdersWithItsParametersValues() => Isolated.Run(() =>
    {
        using var world = new World();
        // Each placeholder in braces names a parameter and is filled on every read of
        // ValueAsString, so the literal follows a later Set without being rebuilt.
        var literal = new ParameterLiteral { Value = "Phrase: {Parameter.Loose.Phrase}." };
        Assert.Equal("Phrase: AWESOME!.", literal.ValueAsString);
        Set("Parameter.Loose.Phrase", "NEW RECORD");
        Assert.Equal("Phrase: NEW RECORD.", literal.ValueAsString);
    });

    /// <summary>
    /// Expressions that name a template or scene object that is not there must run to the end
    /// without throwing.
    /// </summary>
    [Fact]
    public void CommandsMissingTheirTemplateOrObjectLeaveTheRunGoing() => Isolated.Run(() =>
    {
        using var world = new World();
        TemplateBase root = TemplateRoot.Instance;
        // The analytics template is removed, so the analytics commands that follow find nothing.
        root.Children.Remove(root.FindTemplate<TemplateInAnalytics>());
        Run("In.Analytics.Log('Start'); In.Analytics.Send.User.Id('1'); In.Analytics.Transaction('Undo',0.99,'USD')");
        Run("Ut.Notify('Nobody'); Ut.Notify('Nobody',1)");
        // Both the three-argument and the four-argument forms of ScaleHeight, on an object that
        // does not exist.
        Run("Ut.Transform.ScaleHeight('Nothing',1.0,1.0); Ut.Transform.ScaleHeight('Nothing',0.0,1.0,1.0)");
        Run("Ut.Transform.MoveAround('Nothing','Top.Player',0.5); Ut.Transform.ScaleAround('Nothing','Top.Player',2.0,0.5)");
        world.Do("wait 1");
        // None of the failed commands left a tweener object behind.
        Assert.Null(GameObject.Find("HeightTweener"));
        Assert.Null(GameObject.Find("MoveTweener"));
        Assert.Null(GameObject.Find("ScaleTweener"));

        // Ut.Get.Version finds the more-games template that was added after it was parsed.
        TemplateUtMoreGames more = root.FindTemplate<TemplateUtMoreGames>("moreGames");
        root.Children.Remove(more);
        // The expression is created while the template is out of the tree; the first Execute finds
        // nothing, the second finds it after AddTemplate, so the lookup happens when the
        // expression runs.
        IExpression getVersion = Expression.Create(root, "Ut.Get.Version()");
        getVersion.Execute();
        root.AddTemplate(more);
        getVersion.Execute();
        // Half a second for the games version to load.
        world.Do("wait 0.5");
        Assert.True(more.IsGamesVersionLoaded);
    });

    /// <summary>
    /// Separate splits a string on the given tokens and keeps each token as an item of its own.
    /// </summary>
    [Fact]
    public void SeparateKeepsTheArgumentAfterAQuotedString()
    {
        string[] literals = "Set('x',1)".Separate("{", "(", "[", "}", ")", "]", ",", ";", "'");

        // The comma and the 1 after the closing quote are still split out.
        Assert.Equal(new[] { "Set", "(", "'", "x", "'", ",", "1", ")" }, literals);
        // Two brace groups side by side give six items.
        Assert.Equal(new[] { "{", "x", "}", "{", "y", "}" }, "{x}{y}".Separate("{", "}"));
    }
    #region Menus, dialogs and panels

    /// <summary>
    /// A dialog can be hidden by its id from under another, and the top dialog's close button hides
    /// that dialog.
    /// </summary>
    [Fact]
    public void DialogsStackAndHideFromTheTopOrById() => Isolated.Run(() =>
    {
        using var world = new World();
        // Credits opens over Info, and closing Info by id leaves Credits shown.
        world.Do("click Button.Info", "click Button.Info.Credits", "click Button.Info.Close", "wait 0.1");
        Assert.Equal("Dialog.Info is inactive", world.Print("Dialog.Info"));
        Assert.Equal("Dialog.Credits is active", world.Print("Dialog.Credits"));

        world.Do("click Button.Credits.Close", "wait 0.1");
        Assert.Equal("Dialog.Credits is inactive", world.Print("Dialog.Credits"));
    });

    /// <summary>
    /// Removing a dialog from the middle of the stack must not reorder the others.
    /// </summary>
    [Fact]
    public void HidingADialogByIdKeepsTheOrderOfTheOthers() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Info", "click Button.Info.Credits", "click Button.Quit");
        // Info, Credits and Quit are stacked. Info is hidden by id, then the one-argument hide
        // takes the top, which is still Quit, and Credits is left.
        Run("Ui.Dialog.Hide('Dialog.Info','Animation.Hide'); Ui.Dialog.Hide('Animation.Hide')");
        world.Do("wait 0.1");

        Assert.Equal("Dialog.Quit is inactive", world.Print("Dialog.Quit"));
        Assert.Equal("Dialog.Credits is active", world.Print("Dialog.Credits"));
    });

    /// <summary>
    /// Each background command acts on the background it names, not only on the first one.
    /// </summary>
    [Fact]
    public void EachBackgroundCommandShowsAndHidesTheBackgroundItNames() => Isolated.Run(() =>
    {
        using var world = new World();
        // A copy of the menu background under another name is set up and added to the tree, so the
        // two can be told apart.
        var other = UnityEngine.Object.Instantiate(Scene.Find("Background.Menu")).GetComponent<TemplateBackground>();
        other.name = "Background.Other";
        other.OnSetup(null);
        TemplateRoot.Instance.AddTemplate(other);

        Run("Ui.Background.Hide('Background.Menu'); Ui.Background.Hide('Background.Other')");
        // Hiding sets the copy's alpha to 0, and showing sets it back to 1.
        Assert.Equal(0f, other.GetComponent<CanvasGroup>().alpha);
        Run("Ui.Background.Show('Background.Menu'); Ui.Background.Show('Background.Other')");
        Assert.Equal(1f, other.GetComponent<CanvasGroup>().alpha);
    });

    /// <summary>
    /// Panels toggle from their buttons, Play hides the rate button and the menu background, and
    /// Home brings the background back.
    /// </summary>
    [Fact]
    public void PanelsBackgroundAndItemsShowAndHideFromTheirButtons() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Tips");
        Assert.Equal("Panel.Main.Tips is active", world.Print("Panel.Main.Tips"));
        // A second press of the same button hides the panel after a short wait.
        world.Do("click Button.Tips", "wait 0.1");
        Assert.Equal("Panel.Main.Tips is inactive", world.Print("Panel.Main.Tips"));

        world.Do("click Button.Top", "click Button.Top.Info");
        Assert.Equal("Panel.Top.Info is active", world.Print("Panel.Top.Info"));
        world.Do("click Button.Top.Info.Close", "wait 0.1");
        Assert.Equal("Panel.Top.Info is inactive", world.Print("Panel.Top.Info"));

        world.Do("click Button.Top.Back", "click Button.Rate", "click Button.Play", "wait 0.1");
        Assert.Equal("Button.Rate is inactive", world.Print("Button.Rate"));
        // The menu background's alpha is 0 during play and returns to 1 after Home from the loss
        // menu.
        Assert.Equal(0f, Scene.Find("Background.Menu").GetComponent<CanvasGroup>().alpha);
        Run("Ui.Menu.Show('Menu.Loose')");
        world.Do("click Button.Home");
        Assert.Equal(1f, Scene.Find("Background.Menu").GetComponent<CanvasGroup>().alpha);
    });

    /// <summary>
    /// Cancel and Back drop the changes made in the options, while Apply keeps them and reopening
    /// the options shows the toggle as saved.
    /// </summary>
    [Fact]
    public void OptionsApplyKeepsAndCancelRestoresTheSettings() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Options", "click Toggle.Music", "click Button.Options.Cancel");
        Assert.Equal("Parameter.System.Volume.Music = 1", world.Print("Parameter.System.Volume.Music"));

        world.Do("click Button.Options", "click Toggle.Sound", "click Button.Options.Back");
        Assert.Equal("Parameter.System.Volume.Sound = 1", world.Print("Parameter.System.Volume.Sound"));

        world.Do("click Button.Options", "click Toggle.Music", "click Button.Options.Apply", "click Button.Options");
        Assert.Equal("Parameter.System.Volume.Music = 0", world.Print("Parameter.System.Volume.Music"));
        Assert.False(Scene.Find("Toggle.Music").GetComponent<Toggle>().isOn);
    });

    /// <summary>
    /// Scales in the configuration are read with a dot as the decimal separator whatever the device
    /// culture, and a menu's x and y scales combine into its local scale.
    /// </summary>
    [Fact]
    public void AMenusXAndYScalesCombine() => Isolated.Run(() =>
    {
        // Read with a dot on a device whose culture writes decimals with a comma.
        CultureInfo device = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        // A clone of the invariant culture that writes decimals with a comma and groups with a
        // dot, so a parse that used the current culture would not read 0.9 as nine tenths.
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        try
        {
            using var world = new World();
            world.Do("click Button.Scores");
            // The scale43xy of 0.9 added through the resources shows on all three axes of
            // Menu.Scores.
            Assert.Equal(new Vector3(0.9f, 0.9f, 0.9f), Scene.Find("Menu.Scores").transform.localScale);
            world.Do("click Button.Scores.Back", "click Button.Quit");
            // Dialog.Quit's scale comes from its own configuration: 0.9 by 0.8, with z at 1.
            Assert.Equal(new Vector3(0.9f, 0.8f, 1f), Scene.Find("Dialog.Quit").transform.localScale);
        }
        finally
        {
            // The device culture is restored even when an assertion throws.
            CultureInfo.CurrentCulture = device;
        }
    }, "GAME_RESOURCES=" + NewResources("<Ui.Scores bind=\"Menu.Scores\"", "<Ui.Scores bind=\"Menu.Scores\" scale43xy=\"0.9\""));

    #endregion

    #region UI bound to parameters

    /// <summary>
    /// Texts show their parameter, sliders and toggle buttons write it back, and a toggle's images
    /// follow the value.
    /// </summary>
    [Fact]
    public void TextsSlidersAndToggleButtonsFollowTheirParametersBothWays() => Isolated.Run(() =>
    {
        using var world = new World();
        Set("Parameter.Gameplay.BestScore", 512);
        // The best-score text follows the parameter at once.
        Assert.Equal("512", Scene.Find("Text.Main.Best").GetComponent<Text>().text);

        world.Do("click Button.Options");
        Slider slider = Scene.Find("Slider.Effects").GetComponent<Slider>();
        Assert.Equal(1f, slider.value);
        // Moving the slider writes 0.25 into the effects volume.
        slider.value = 0.25f;
        Assert.Equal("Parameter.System.Volume.Effects = 0.25", world.Print("Parameter.System.Volume.Effects"));

        // Button.Sound has neither an onpresson nor an onpressoff expression here.
        world.Do("click Button.Options.Apply", "click Button.Sound");
        Assert.Equal("Parameter.System.Volume.Sound = 0", world.Print("Parameter.System.Volume.Sound"));
        // With sound at 0 the off image is shown and the on image hidden; a second press brings
        // the volume back to 1.
        Assert.True(Scene.Find("Image.Sound.Off").GetComponent<Image>().enabled);
        Assert.False(Scene.Find("Image.Sound.On").GetComponent<Image>().enabled);
        world.Do("click Button.Sound");
        Assert.Equal("Parameter.System.Volume.Sound = 1", world.Print("Parameter.System.Volume.Sound"));
        Assert.Empty(Debug.Exceptions);
    }, "GAME_RESOURCES=" + NewResources(" onpresson=\"Ut.Sound.Play('Sound.Click')\" onpressoff=\"\"", ""));

    /// <summary>
    /// A score text counts up instead of jumping: 0.5 s after the click it lies between 1 and 199,
    /// and after 1.5 s it reads 200.
    /// </summary>
    [Fact]
    public void TheScoresCountUpWhenShown() => Isolated.Run(() =>
    {
        using var world = new World();
        Set("Parameter.Gameplay.Score", 200);
        world.Do("click Button.Scores", "wait 0.5");
        int shown = int.Parse(Scene.Find("Text.Scores.Score").GetComponent<Text>().text);
        Assert.InRange(shown, 1, 199);

        world.Do("wait 1");
        Assert.Equal("200", Scene.Find("Text.Scores.Score").GetComponent<Text>().text);
    });

    /// <summary>
    /// After the top is opened, closed and opened again, it still shows one row per table line,
    /// five in all.
    /// </summary>
    [Fact]
    public void TheTopShowsARowPerLineOfItsTable() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Top", "click Button.Top.Back", "click Button.Top", "wait 0.1");

        Transform[] rows = Scene.Find("Top.Rows").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name.StartsWith("Top.Item")).ToArray();
        Assert.Equal(5, rows.Length);
        Assert.Equal("Crown Collector", rows[0].Find("Name").GetComponent<Text>().text);
        Assert.Equal("4096", rows[4].Find("Score").GetComponent<Text>().text);
    });

    /// <summary>
    /// The bundled top table, with its line endings turned into CRLF, is served from a local port.
    /// GAME_HOSTS points the table's host name to that server's address and port, and the resources
    /// replace the table's resource attribute with a url on that host.
    /// </summary>
    [Fact]
    public void TheTopTakesItsTableFromAUrl()
    {
        using HttpListener server = Serve(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Top.txt")).Replace("\n", "\r\n"));
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("wait 0.1", "click Button.Top", "wait 0.1");

            Transform[] rows = Scene.Find("Top.Rows").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name.StartsWith("Top.Item")).ToArray();
            Assert.Equal(5, rows.Length);
            Assert.Equal("Crown Collector", rows[0].Find("Name").GetComponent<Text>().text);
        }, "GAME_HOSTS=top.example=" + server.Prefixes.Single().Substring("http://".Length).TrimEnd('/'),
            "GAME_RESOURCES=" + NewResources("resource=\"Text.Top\"", "url=\"http://top.example/top.txt\""));
    }

    /// <summary>
    /// Data text with CRLF line endings still gives one parameter and one table row whose typed
    /// cells fill a text, an image and a button.
    /// </summary>
    [Fact]
    public void DataWithWindowsLineEndingsSetsTextsImagesAndLinks() => Isolated.Run(() =>
    {
        using var world = new World();
        // One parameter, then a table whose columns are typed as string, sprite and url.
        Data data = Data.GetFromString("speed=5;\r\ntable Games(string Game.Name, sprite Game.Icon, url Game.Link)\r\n{\r\n" +
            "Puzzle, http://dev.moregames.example/images/puzzle.png, https://play.example/puzzle;\r\n};\r\n");
        Assert.Equal("5", data.Parameters.Single().Value);

        var game = new GameObject("Game");
        new GameObject("Game.Name").AddComponent<Text>().transform.parent = game.transform;
        new GameObject("Game.Icon").AddComponent<Image>().transform.parent = game.transform;
        new GameObject("Game.Link").AddComponent<Button>().transform.parent = game.transform;
        Data.Row row = data.Tables.Single().Rows.Single();
        // Update is called and a short wait passes before Set, which fills the children named
        // after the columns; by then the image's sprite is set.
        row.Update();
        world.Do("wait 0.1");
        row.Set(game);

        Assert.Equal("Puzzle", Scene.Find("Game.Name").GetComponent<Text>().text);
        Assert.NotNull(Scene.Find("Game.Icon").GetComponent<Image>().sprite);
        // Clicking the link button opens the row's url.
        Assert.Contains("Application.OpenURL: https://play.example/puzzle", world.Do("click Game.Link"));
    });

    /// <summary>
    /// The default run shows the English title and logo, and with GAME_LANGUAGE=Russian the same
    /// objects take their Russian text and sprite.
    /// </summary>
    [Fact]
    public void TextsAndImagesTakeTheSystemLanguage()
    {
        Isolated.Run(() =>
        {
            using var world = new World();
            Assert.Equal("PUCKS", Scene.Find("Text.Main.Title").GetComponent<Text>().text);
            Assert.Equal("Logo", Scene.Find("Image.Main.Logo").GetComponent<Image>().sprite.name);
        });
        Isolated.Run(() =>
        {
            using var world = new World();
            Assert.Equal("ШАЙБЫ", Scene.Find("Text.Main.Title").GetComponent<Text>().text);
            Assert.Equal("LogoRussian", Scene.Find("Image.Main.Logo").GetComponent<Image>().sprite.name);
        }, "GAME_LANGUAGE=Russian");
    }

    #endregion

    #region Animation, objects and transforms

    /// <summary>
    /// A toggle animation plays forward on one press and backward on the next, which shows in the
    /// speed of Slide: 1, then -1.
    /// </summary>
    [Fact]
    public void ButtonsPlayAndToggleAnimations() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Menu");
        Assert.Equal(1f, Scene.Find("Group.Main.Side").GetComponent<Animation>()["Slide"].speed);
        world.Do("click Button.Menu");
        Assert.Equal(-1f, Scene.Find("Group.Main.Side").GetComponent<Animation>()["Slide"].speed);

        world.Do("click Button.Play", "wait 0.1");
        // Play runs the button's Press clip and hides the main menu.
        Assert.Equal("Press", Scene.Find("Button.Play").GetComponent<Animation>().clip.name);
        Assert.Equal("Menu.Main is inactive", world.Print("Menu.Main"));
    });

    /// <summary>
    /// Toggling Slide while Blink plays on the same object starts Slide and stops Blink.
    /// </summary>
    [Fact]
    public void AToggledAnimationStartsWhileAnotherClipPlaysOnTheObject() => Isolated.Run(() =>
    {
        using var world = new World();
        // Both clips are set to one second, so either would still be running at 0.5 s.
        TemplateUtResource.FindResource("Animation.Blink").AsAnimation.length = 1f;
        TemplateUtResource.FindResource("Animation.Slide").AsAnimation.length = 1f;
        Run("Ut.Animation.Play('Group.Main.Side','Animation.Blink')");
        world.Do("click Button.Menu", "wait 0.5");
        Animation animation = Scene.Find("Group.Main.Side").GetComponent<Animation>();
        Assert.True(animation.IsPlaying("Slide"));
        Assert.False(animation.IsPlaying("Blink"));
    });

    /// <summary>
    /// An interpolation chained after a step ends exactly on the spline's last value.
    /// </summary>
    [Fact]
    public void AnInterpolationAfterAStepEndsOnItsLastValue() => Isolated.Run(() =>
    {
        using var world = new World();
        float last = -1f;
        // The step returns 0 at once and the spline has the keys (1, 0) and (3, 1); after three
        // seconds the last value the callback received is exactly 1.
        XCoroutine.Invoke(XCoroutine.Interpolate(XCoroutine.Function(XCoroutine.Create(), () => 0),
            new XInterpolatorSpline { { 1f, 0f }, { 3f, 1f } }, (_, value) => last = value));
        world.Do("wait 3");
        Assert.Equal(1f, last);
    });

    /// <summary>
    /// Apply brings up the saved notice after a delay and takes it down after another: hidden at
    /// once, shown at 1 s, hidden again at 3 s.
    /// </summary>
    [Fact]
    public void TheSavedNoticeShowsAndHidesAfterItsDelays() => Isolated.Run(() =>
    {
        using var world = new World();
        GameObject notice = Scene.Find("Notice.Main.Saved");
        world.Do("click Button.Options", "click Button.Options.Apply");
        Assert.False(notice.activeSelf);
        world.Do("wait 1");
        Assert.True(notice.activeSelf);
        world.Do("wait 2");
        Assert.False(notice.activeSelf);
    });

    [Fact]
    public void TransformsMoveAndScaleOverTime() => Isolated.Run(() =>
    {
        using var world = new World();
        // Zoom scales the rows to 1.5 and puts Top.Player at y -300. Me then moves it toward 0,
        // between -200 and -100 at a quarter second and at 0 by 1.25 s.
        world.Do("click Button.Top", "click Button.Top.Zoom", "wait 1");
        Assert.Equal(1.5f, Scene.Find("Top.Rows").transform.localScale.x, 3);
        Assert.Equal(-300f, Scene.Find("Top.Player").transform.position.y, 1);

        world.Do("click Button.Top.Me", "wait 0.25");
        Assert.InRange(Scene.Find("Top.Player").transform.position.y, -200f, -100f);
        world.Do("wait 1");
        Assert.Equal(0f, Scene.Find("Top.Player").transform.position.y, 1);

        world.Do("click Button.Top.Back", "click Button.Scores", "wait 0.5");
        // The scores bar grows its y scale: partway at 0.5 s and at 1 by 1.5 s.
        Assert.InRange(Scene.Find("Bar.Scores").transform.localScale.y, 0.1f, 0.9f);
        world.Do("wait 1");
        Assert.Equal(1f, Scene.Find("Bar.Scores").transform.localScale.y);
    });

    #endregion

    #region Timers, routes and storages

    /// <summary>
    /// The tip timer shows one tip a day, so a second press of Tips on the same day shows the same
    /// tip. The next action and the welcome tip's flag are written to the prefs.
    /// </summary>
    [Fact]
    public void TheTipTimerShowsOneTipADayAndStoresItsState() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Tips", "click Button.Tips.GotIt", "click Button.Tips");
        Assert.Equal("Parameter.Tip = Fling a puck into one of the same score: they merge", world.Print("Parameter.Tip"));
        Assert.Equal("Tip.Crown", PlayerPrefs.GetString("Timer.Timer.Tips.Action"));
        Assert.Equal("False", PlayerPrefs.GetString("Timer.Timer.Tips.Tip.Welcome"));
    });

    [Fact]
    public void ADueTimerRunsItsStoredNextAction() => Isolated.Run(() =>
    {
        // The stored time is one day back and the next action is Tip.Undo, so the timer is due:
        // Tips shows the undo tip and stores Tip.Welcome as the next action.
        PlayerPrefs.SetString("Timer.Timer.Tips.Time", System.DateTime.UtcNow.AddDays(-1).ToString(System.Globalization.CultureInfo.InvariantCulture));
        PlayerPrefs.SetString("Timer.Timer.Tips.Action", "Tip.Undo");
        using var world = new World();
        world.Do("click Button.Tips");
        Assert.Equal("Parameter.Tip = Lost? Undo your last fling", world.Print("Parameter.Tip"));
        Assert.Equal("Tip.Welcome", PlayerPrefs.GetString("Timer.Timer.Tips.Action"));
    }, "GAME_PREFS=" + World.NewPrefsFile());

    [Fact]
    public void ATimerPastItsResetStartsAgainAndRunsTheNextActionAPeriodLater() => Isolated.Run(() =>
    {
        // Eight days back is past the seven-day reset, so the sequence starts again. Three presses
        // show only the tip a first run shows, and Tip.Crown is stored as the next action.
        PlayerPrefs.SetString("Timer.Timer.Tips.Time", DateTime.UtcNow.AddDays(-8).ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetString("Timer.Timer.Tips.Action", "Tip.Undo");
        using var world = new World();
        world.Do("click Button.Tips", "click Button.Tips", "click Button.Tips");
        Assert.Equal("Parameter.Tip = Fling a puck into one of the same score: they merge", world.Print("Parameter.Tip"));
        Assert.Equal("Tip.Crown", PlayerPrefs.GetString("Timer.Timer.Tips.Action"));
    }, "GAME_PREFS=" + World.NewPrefsFile());

    /// <summary>
    /// With auto="true" added and the stored time six hours back, the overdue Tip.Crown runs at
    /// start without a press. The next time is stored a day after the old one: 24 − 6 = 18 hours
    /// from now, asserted between 17.9 and 18.
    /// </summary>
    [Fact]
    public void AnAutoTimerRunsItsOverdueActionAtStartAndTheNextAtItsDueTime() => Isolated.Run(() =>
    {
        PlayerPrefs.SetString("Timer.Timer.Tips.Time", DateTime.UtcNow.AddHours(-6).ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetString("Timer.Timer.Tips.Action", "Tip.Crown");
        using var world = new World();
        Assert.Equal("Parameter.Tip = Merge up to 4096 to win a crown", world.Print("Parameter.Tip"));
        TimeSpan next = DateTime.Parse(PlayerPrefs.GetString("Timer.Timer.Tips.Time"), CultureInfo.InvariantCulture) - DateTime.UtcNow;
        Assert.InRange(next.TotalHours, 17.9, 18);
    }, "GAME_PREFS=" + World.NewPrefsFile(), "GAME_RESOURCES=" + NewResources("reset=\"7.00:00:00\">", "reset=\"7.00:00:00\" auto=\"true\">"));

    /// <summary>
    /// The top's back button returns to the menu it was opened from, and the route is kept in the
    /// prefs as "main" after the last trip.
    /// </summary>
    [Fact]
    public void TheTopsBackButtonFollowsTheStoredRoute() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Scores", "click Button.Scores.Top", "click Button.Top.Back");
        Assert.Equal("Menu.Scores is active", world.Print("Menu.Scores"));
        world.Do("click Button.Scores.Back", "click Button.Top", "click Button.Top.Back");
        Assert.Equal("Menu.Main is active", world.Print("Menu.Main"));
        Assert.Equal("main", PlayerPrefs.GetString("Route.Route.Back"));
    });

    [Fact]
    public void ChainedStoragesKeepValuesInTheNextRun()
    {
        // Two runs share one prefs file: the best score and the tip timer's state come back, and
        // the timer's state is read through Storage.Secure.
        string prefs = "GAME_PREFS=" + World.NewPrefsFile();
        Isolated.Run(() =>
        {
            using var world = new World();
            Set("Parameter.Gameplay.BestScore", 300);
            world.Do("click Button.Tips", "quit");
        }, prefs);
        Isolated.Run(() =>
        {
            using var world = new World();
            Assert.Equal("Parameter.Gameplay.BestScore = 300", world.Print("Parameter.Gameplay.BestScore"));
            Assert.Equal("Tip.Crown", TemplateRoot.Instance.FindTemplate<TemplateUtStorage>("Storage.Secure").GetValue("Timer.Timer.Tips.Action"));
        }, prefs);
    }

    #endregion

    #region Sound and music

    /// <summary>
    /// With GAME_LOG_AUDIO=1 each played sound is logged. The menu music plays at 1, the click
    /// sound is logged at volume 1, and the music button fades the music to 0 over about a second.
    /// Playing it again fades it in to the new parameter value of 0.5.
    /// </summary>
    [Fact]
    public void SoundsPlayAtTheirVolumeAndMusicFadesWithItsParameter() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("wait 2");
        AudioSource menu = Scene.Find("Music.Menu").GetComponent<AudioSource>();
        Assert.True(menu.isPlaying);
        Assert.Equal(1f, menu.volume);

        Assert.Contains("Audio play at point: Click volume 1", world.Do("click Button.Options"));
        world.Do("click Button.Options.Cancel", "click Button.Music", "wait 0.5");
        Assert.InRange(menu.volume, 0.1f, 0.9f);
        world.Do("wait 1");
        Assert.Equal(0f, menu.volume);

        Set("Parameter.System.Volume.Music", 0.5f);
        Run("Ut.Music.Play('Music.Menu')");
        world.Do("wait 1");
        Assert.Equal(0.5f, menu.volume);
    }, "GAME_LOG_AUDIO=1");

    [Fact]
    public void AnotherTrackCrossFadesWithTheCurrentOne() => Isolated.Run(() =>
    {
        using var world = new World();
        // Starting a gameplay track fades the menu music to 0 and the track up to 1 within three
        // seconds.
        Run("Ut.Music.Play('Music.Gameplay.One')");
        world.Do("wait 3");
        Assert.Equal(0f, Scene.Find("Music.Menu").GetComponent<AudioSource>().volume);
        Assert.Equal(1f, Scene.Find("Music.Gameplay.One").GetComponent<AudioSource>().volume);

        Run("Ui.Menu.Show('Menu.Loose')");
        // Home from the loss menu fades back: the gameplay track is mid-fade at 0.5 s, and the
        // menu music is at 1 three seconds later.
        world.Do("click Button.Home", "wait 0.5");
        Assert.InRange(Scene.Find("Music.Gameplay.One").GetComponent<AudioSource>().volume, 0.1f, 0.9f);
        world.Do("wait 3");
        Assert.Equal(1f, Scene.Find("Music.Menu").GetComponent<AudioSource>().volume);
    });

    #endregion

    #region Browser, quit, load and more games

    /// <summary>
    /// Rate and Website open their links and Credits.Play loads the Credits level additively.
    /// Quitting is delayed: nothing on the Yes click, then Application.Quit within a second.
    /// </summary>
    [Fact]
    public void TheSideButtonsOpenLinksLoadAndQuitAfterADelay() => Isolated.Run(() =>
    {
        using var world = new World();
        Assert.Contains("Application.OpenURL: market://details?id=com.example.game", world.Do("click Button.Rate"));
        world.Do("click Button.Info");
        Assert.Contains("Application.OpenURL: https://www.example.com", world.Do("click Button.Info.Website"));
        Assert.Contains("Application.LoadLevelAdditive: Credits", world.Do("click Button.Info.Credits", "click Button.Credits.Play"));

        Assert.DoesNotContain("Application.Quit", world.Do("click Button.Quit", "click Button.Quit.Yes"));
        Assert.Contains("Application.Quit", world.Do("wait 1"));
    });

    [Fact]
    public void MoreGamesShowsTheCachedList() => Isolated.Run(() =>
    {
        // A cached list of two games with a save date of now, so the cached list is shown: Blocks
        // first, Next moves to Stars, and a tap on the image opens Stars' link.
        PlayerPrefs.SetString("version.last.json", "{\"Version\":\"2\",\"Collection\":[" +
            "{\"GameId\":\"1\",\"GameName\":\"Stars\",\"GameUrl\":\"market://details?id=stars\",\"ImageUrl\":\"\"}," +
            "{\"GameId\":\"2\",\"GameName\":\"Blocks\",\"GameUrl\":\"market://details?id=blocks\",\"ImageUrl\":\"\"}]}");
        PlayerPrefs.SetString("version.last.save.date", System.DateTime.Now.ToString());
        using var world = new World();
        world.Do("click Button.MoreGames", "wait 0.1");
        Assert.Equal("Text.MoreGames.Name = Blocks", world.Print("Text.MoreGames.Name"));

        world.Do("click Button.MoreGames.Next");
        Assert.Equal("Text.MoreGames.Name = Stars", world.Print("Text.MoreGames.Name"));
        Assert.Contains("Application.OpenURL: market://details?id=stars", world.Do("click Image.MoreGames.Game"));
    }, "GAME_PREFS=" + World.NewPrefsFile());

    [Fact]
    public void MoreGamesWithNoGamesOpensNothing() => Isolated.Run(() =>
    {
        using var world = new World();
        // Offline with no cached list, tapping the game image opens nothing and throws nothing.
        Assert.DoesNotContain("Application.OpenURL", world.Do("click Button.MoreGames", "wait 0.1", "click Image.MoreGames.Game"));
        Assert.Empty(Debug.Exceptions);
    }, "GAME_OFFLINE=1");

    /// <summary>Answers every request with the text, from a free port of 127.0.0.1.</summary>
    static HttpListener Serve(string text)
    {
        // Port 0 lets the system pick a free port; the probe only reads that port and is stopped
        // before the HttpListener binds it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/");
        probe.Stop();
        server.Start();
        // A background loop answers every request with the text as UTF-8 and closes the response,
        // for as long as the listener is listening.
        Task.Run(async () =>
        {
            while (server.IsListening)
                (await server.GetContextAsync()).Response.Close(Encoding.UTF8.GetBytes(text), false);
        });
        // The caller owns the listener, and disposing it stops the serving.
        return server;
    }

    #endregion
}
