using UnityEngine;

public static partial class Scene
{
    static partial void BuildMenus(GameObject canvas)
    {
        GameObject main = Menu(canvas, "Menu.Main");
        Button(main, "Button.Play");
        Button(main, "Button.Sound");

        GameObject loose = Menu(canvas, "Menu.Loose");
        Button(loose, "Button.Restart");
    }
}
