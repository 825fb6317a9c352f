/*
 * Script command that closes dialogs opened by the dialog show command, handing the work to that
 * command's static Hide methods. One argument is an animation name and closes the topmost dialog.
 * Two arguments, a dialog id and an animation name, close that dialog wherever it sits in the
 * stack.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Expression command ui dialog hide.
/// </summary>
public class ExpressionCommandUiDialogHide : ExpressionCommand {

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        switch (input.Count())
        {
            case 1:
                HideDialog(input.First().ValueAsString);
                break;
            case 2:
                HideDialog(input.First().ValueAsString, input.ElementAt(1).ValueAsString);
                break;
            default:
                // Any other count, including zero, is only logged.
                Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiDialogHide '{0}' has incorrect parameters", name));
                break;
        }
    }

    /// <summary>
    /// Hide dialog.
    /// </summary>
    public void HideDialog(string  hideDialogAnimation)
    {
        ExpressionCommandUiDialogShow.Hide(hideDialogAnimation);
    }

    /// <summary>
    /// Hide dialog.
    /// </summary>
    /// <param name="hideDialogAnimation">Hide dialog animation.</param>
    public void HideDialog(string id, string hideDialogAnimation)
    {
        ExpressionCommandUiDialogShow.Hide(id, hideDialogAnimation);
    }
}
