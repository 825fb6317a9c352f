using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Expression command ui menu show.
/// </summary>
public class ExpressionCommandUiMenuShow : ExpressionCommand
{
    /// <summary>
    /// Static, shared with the menu hide command, so only one menu counts as current at any time.
    /// </summary>
    static TemplateUiMenu mCurrentMenu = null;

    public static TemplateUiMenu CurrentMenu
    {
        get
        {
            return mCurrentMenu;
        }

        set
        {
            mCurrentMenu = value;
        }
    }

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        // One parameter swaps menus instantly; two animate the new menu in; three also animate the
        // old menu out.
        switch (input.Count())
        {
            case 1:
                ShowMenu(input.ElementAt(0).ValueAsString);
                break;
            case 2:
                ShowMenu(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
                break;
            case 3:
                ShowMenu(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString, input.ElementAt(2).ValueAsString);
                break;
            default:
			Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiMenuShow '{0}' has incorrect parameters", name));
                break;
        }
    }

    /// <summary>
    /// Show menu.
    /// </summary>
    /// <param name="showMenuName">Show menu name.</param>
    public void ShowMenu(string showMenuName)
    {
        if (mCurrentMenu != null)
        {
            // The previous menu is disabled right away, without an animation.
            mCurrentMenu.gameObject.SetActive(false);
        }

        // assign CurrentMenu here so we can find nested TemplateItem (i.e Button)
        mCurrentMenu = TemplateRoot.Instance.FindTemplate<TemplateUiMenu>(showMenuName);

        if (mCurrentMenu != null)
        {
            mCurrentMenu.gameObject.SetActive(true);
            // With no animation given, the shown callback runs without a delay argument.
            mCurrentMenu.ShownAfter();
        }
        else
        {
			Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiMenuShow '{0}' can't find menu: {1}", name, showMenuName));
        }
    }

    /// <summary>
    /// Show menu.
    /// </summary>
    /// <param name="showMenuName">Show menu name.</param>
    /// <param name="showMenuAnimation">Show menu animation.</param>
    public void ShowMenu(string showMenuName, string showMenuAnimation)
    {
        if (mCurrentMenu != null)
        {
            mCurrentMenu.gameObject.SetActive(false);
        }

        // assign CurrentMenu here so we can find nested TemplateItem (i.e Button)
        mCurrentMenu = TemplateRoot.Instance.FindTemplate<TemplateUiMenu>(showMenuName);

        if (mCurrentMenu != null)
        {
            mCurrentMenu.gameObject.SetActive(true);
			// ShownAfter runs once the show clip has finished.
			mCurrentMenu.ShownAfter(UTGameObject.Play(mCurrentMenu.gameObject, TemplateUtResource.FindResource(showMenuAnimation).AsAnimation).length);
        }
        else
        {
			Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiMenuShow '{0}' can't find menu: {1}", name, showMenuName));
        }
    }

    /// <summary>
    /// Show menu.
    /// </summary>
    /// <param name="showMenuName">Show menu name.</param>
    /// <param name="showMenuAnimation">Show menu animation.</param>
    /// <param name="hideMenuAnimation">Hide menu animation.</param>
    public void ShowMenu(string showMenuName, string showMenuAnimation, string hideMenuAnimation)
    {
        // disable current menu
        if (mCurrentMenu != null)
        {
            // Kept active so its hide animation can play before DisableAfter turns it off.
            mCurrentMenu.gameObject.SetActive(true);
			mCurrentMenu.DisableAfter(UTGameObject.Play(mCurrentMenu.gameObject, TemplateUtResource.FindResource(hideMenuAnimation).AsAnimation).length);
        }

        // assign CurrentMenu here so we can find nested TemplateItem (i.e Button)
        mCurrentMenu = TemplateRoot.Instance.FindTemplate<TemplateUiMenu>(showMenuName);

        // play show menu animation (for new menu)
        if (mCurrentMenu != null)
        {
            mCurrentMenu.gameObject.SetActive(true);
			mCurrentMenu.ShownAfter(UTGameObject.Play(mCurrentMenu.gameObject, TemplateUtResource.FindResource(showMenuAnimation).AsAnimation).length);
        }
        else
        {
			Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiMenuShow '{0}' can't find menu: {1}", name, showMenuName));
        }
    }
}
