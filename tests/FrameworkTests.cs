using System.Linq;
using UnityEngine;
using UTXmlParser;
using Xunit;

/// <summary>The template tree from Configuration.xml, its parameters, storage, buttons and expressions.</summary>
public class FrameworkTests
{
    [Fact]
    public void TheTreeIsBuiltFromTheConfigurationAndTheStartTriggerRuns() => Isolated.Run(() =>
    {
        using var world = new World();

        Assert.NotNull(TemplateRoot.Instance.FindTemplate<TemplateUtStorage>("Storage.Local"));
        // Ut.Trigger onstart: Ui.Menu.Show('Menu.Main')
        Assert.Equal("Menu.Main is active", world.Print("Menu.Main"));
        Assert.Equal("Menu.Loose is inactive", world.Print("Menu.Loose"));
    });

    [Fact]
    public void AStoredParameterKeepsItsChangedValueInTheNextRun()
    {
        string prefs = "GAME_PREFS=" + World.NewPrefsFile();
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("click Button.Sound", "quit");
            Assert.Equal("Parameter.System.Volume.Sound = 0", world.Print("Parameter.System.Volume.Sound"));
        }, prefs);
        Isolated.Run(() =>
        {
            using var world = new World();
            Assert.Equal("Parameter.System.Volume.Sound = 0", world.Print("Parameter.System.Volume.Sound"));
        }, prefs);
    }

    [Fact]
    public void AButtonRunsItsExpressionSetNotifyAndShow() => Isolated.Run(() =>
    {
        using var world = new World();
        TemplateBase root = TemplateRoot.Instance;
        root.FindTemplate<TemplateUtParameter>("Parameter.Loose.Phrase").Value = "NEW RECORD";
        int notified = 0;
        root.FindTemplate<TemplateUtNotifier>("Gameplay.Restart").OnNotify += parameter => notified++;
        Expression.Create(root, "Ui.Menu.Show('Menu.Loose')").Execute();

        world.Do("click Button.Restart");

        Assert.Equal("Parameter.Loose.Phrase = AWESOME!", world.Print("Parameter.Loose.Phrase"));
        Assert.Equal(1, notified);
        Assert.Equal("Menu.Main is active", world.Print("Menu.Main"));
        Assert.Equal("Menu.Loose is inactive", world.Print("Menu.Loose"));
    });

    [Fact]
    public void DigitsParseAsIntUnlessTheyOverflow()
    {
        Assert.Equal(5, Parameter.Parse("5"));
        Assert.Equal(12345678901L, Parameter.Parse("12345678901"));
        Assert.Equal(2.5f, Parameter.Parse("2.5"));
        Assert.Equal(true, Parameter.Parse("True"));
        Assert.Equal("abc", Parameter.Parse("abc"));
        Assert.Equal(string.Empty, Parameter.Parse(null));
    }

    [Fact]
    public void SeparateKeepsTheArgumentAfterAQuotedString()
    {
        string[] literals = "Set('x',1)".Separate("{", "(", "[", "}", ")", "]", ",", ";", "'");

        Assert.Equal(new[] { "Set", "(", "'", "x", "'", ",", "1", ")" }, literals);
        Assert.Equal(new[] { "{", "x", "}", "{", "y", "}" }, "{x}{y}".Separate("{", "}"));
    }
}
