/*
 * Builds the menu screens under the canvas: the menu background, the main menu with its side group
 * and tips panel, and the options, scores, top, more-games and loose screens. It then adds the
 * quit, info and credits dialogs. It must run before BuildGameUi, which looks up "Menu.Main" to
 * add the mode buttons. Switch gives an on/off button its two images.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void BuildMenus(GameObject canvas)
    {
        Node(canvas, "Background.Menu", typeof(Image));

        GameObject main = Menu(canvas, "Menu.Main");
        Node(main, "Image.Main.Logo", typeof(Image));
        Text(main, "Text.Main.Title");
        Text(main, "Text.Main.Best");
        Button(main, "Button.Play");
        Switch(main, "Button.Sound");
        Switch(main, "Button.Music");
        Button(main, "Button.Options");
        Button(main, "Button.Scores");
        Button(main, "Button.Top");
        Button(main, "Button.MoreGames");
        Button(main, "Button.Menu");
        GameObject side = Node(main, "Group.Main.Side");
        Button(side, "Button.Rate");
        Button(side, "Button.Info");
        Button(side, "Button.Quit");
        Button(side, "Button.Tips");
        GameObject tips = Menu(main, "Panel.Main.Tips");
        Text(tips, "Text.Tip");
        Button(tips, "Button.Tips.GotIt");
        // The saved notice is created and then hidden at once.
        Text(main, "Notice.Main.Saved").SetActive(false);

        GameObject options = Menu(canvas, "Menu.Options");
        Text(options, "Text.Options.Title");
        Node(options, "Toggle.Sound", typeof(Toggle));
        Node(options, "Toggle.Music", typeof(Toggle));
        Node(options, "Slider.Effects", typeof(Slider));
        Button(options, "Button.Options.Apply");
        Button(options, "Button.Options.Cancel");
        Button(options, "Button.Options.Back");

        GameObject scores = Menu(canvas, "Menu.Scores");
        Text(scores, "Text.Scores.Score");
        Text(scores, "Text.Scores.Best");
        Node(scores, "Bar.Scores", typeof(Image));
        Button(scores, "Button.Scores.Top");
        Button(scores, "Button.Scores.Back");

        GameObject top = Menu(canvas, "Menu.Top");
        GameObject rows = Node(top, "Top.Rows");
        GameObject item = Node(rows, "Top.Item");
        Text(item, "Place");
        Text(item, "Name");
        Text(item, "Score");
        GameObject player = Node(rows, "Top.Player", typeof(Image));
        // Moves the player's row 300 units below the origin of Top.Rows.
        player.transform.localPosition = new Vector3(0f, -300f, 0f);
        Text(player, "Text.Top.Player.Score");
        Button(top, "Button.Top.Me");
        Button(top, "Button.Top.Zoom");
        Button(top, "Button.Top.Info");
        Button(top, "Button.Top.Back");
        GameObject info = Menu(top, "Panel.Top.Info");
        Button(info, "Button.Top.Info.Close");

        GameObject more = Menu(canvas, "Menu.MoreGames");
        Node(more, "Image.MoreGames.Game", typeof(RawImage), typeof(Button));
        Text(more, "Text.MoreGames.Name");
        Button(more, "Button.MoreGames.Next");
        Button(more, "Button.MoreGames.Previous");
        Button(more, "Button.MoreGames.Back");

        GameObject loose = Menu(canvas, "Menu.Loose");
        Button(loose, "Button.Restart");
        Button(loose, "Button.Home");

        GameObject quit = Menu(canvas, "Dialog.Quit");
        Text(quit, "Text.Quit");
        Button(quit, "Button.Quit.Yes");
        Button(quit, "Button.Quit.No");

        GameObject about = Menu(canvas, "Dialog.Info");
        Button(about, "Button.Info.Credits");
        Button(about, "Button.Info.Website");
        Button(about, "Button.Info.Close");

        GameObject credits = Menu(canvas, "Dialog.Credits");
        Button(credits, "Button.Credits.Play");
        Button(credits, "Button.Credits.Close");
    }

    /// <summary>An on/off button that shows one of its two images.</summary>
    static void Switch(GameObject parent, string name)
    {
        GameObject button = Button(parent, name);
        // For example, "Button.Sound" gets the children "Image.Sound.On" and "Image.Sound.Off".
        Node(button, name.Replace("Button.", "Image.") + ".On", typeof(Image));
        Node(button, name.Replace("Button.", "Image.") + ".Off", typeof(Image));
    }
}
