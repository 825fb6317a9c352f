/*
 * Script command that hides whatever menu the menu show command last stored in its static
 * CurrentMenu. With no arguments, the menu is deactivated at once and the shared reference is
 * cleared. With one argument, a hide animation is played and the menu is disabled after it. Any
 * other count is logged.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Expression command ui menu hide.
/// </summary>
public class ExpressionCommandUiMenuHide : ExpressionCommand {

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        switch (input.Count())
        {
            case 0:
                HideMenu();
                break;
            case 1:
                HideMenu(input.First().ValueAsString);
                break;
            default:
                Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiMenuHide: has incorrect parameters."));
                break;
        }
    }

    /// <summary>
    /// Hide menu.
    /// </summary>
    public void HideMenu()
    {
        // if CurrentMenu is assigned - the disable it.
        if (ExpressionCommandUiMenuShow.CurrentMenu != null)
        {
            ExpressionCommandUiMenuShow.CurrentMenu.gameObject.SetActive(false);

            // Clearing the shared reference means a later show command has no menu to deactivate,
            // since this one is already hidden.
            ExpressionCommandUiMenuShow.CurrentMenu = null;
        }
        else
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiMenuHide: current menu is not available."));
        }
    }

    /// <summary>
    /// Hide menu.
    /// </summary>
    /// <param name="hideAnimationName">Hide animation name.</param>
    public void HideMenu(string hideAnimationName)
    {
        // if CurrentMenu is assigned - the disable it.
        if (ExpressionCommandUiMenuShow.CurrentMenu != null)
        {
            // In this branch CurrentMenu stays assigned after the animation, so a later show or
            // hide still acts on this menu.
            ExpressionCommandUiMenuShow.CurrentMenu.DisableAfter(UTGameObject.Play(ExpressionCommandUiMenuShow.CurrentMenu.gameObject, TemplateUtResource.FindResource(hideAnimationName).AsAnimation).length);
        }
        else
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiMenuHide: current menu is not available."));
        }
    }
}
