/*
 * Script command that hides a background template, either through the template's own Hide method
 * or by playing a named animation and disabling the object when it ends. OnExecute chooses by
 * argument count: one argument is a background name, and two add an animation resource name. Any
 * other count is logged as an error.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Hide expression command background.
/// </summary>
public class ExpressionCommandUiBackgroundHide : ExpressionCommand {

    /// <summary>
    /// Each command keeps the background that its first call finds; a name passed on later calls of
    /// the same command is ignored.
    /// </summary>
    TemplateBackground mCurrentBackground = null;

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {

        switch(input.Count())
        {
            case 1:
                HideBackground(input.ElementAt(0).ValueAsString);
                break;
            case 2:
                HideBackground(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
                break;
            default:
                Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiBackgroundHide '{0}' has incorrect parameters", name));
                break;
        }
    }

    /// <summary>
    /// Hide background.
    /// </summary>
    /// <param name="hideBackgroundName">Name.</param>
    public void HideBackground(string hideBackgroundName)
    {
        if (mCurrentBackground == null)
        {
            // A failed lookup leaves the field null, so the next call searches again, possibly
            // with a different name.
            mCurrentBackground = TemplateRoot.Instance.FindTemplate<TemplateBackground>(hideBackgroundName);
        }

        if (mCurrentBackground != null)
        {
            // The object is activated before Hide is called, so Hide always runs on an active
            // object, even one that was disabled earlier.
            mCurrentBackground.gameObject.SetActive(true);
            mCurrentBackground.Hide();
        }
        else
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiBackgroundHide '{0}' can't find background: {1}", name, hideBackgroundName));
        }
    }

    /// <summary>
    /// Hide background.
    /// </summary>
    /// <param name="hideBackgroundName">Name.</param>
    /// <param name="hideBackgroundAnimation">Hide background animation.</param>
    public void HideBackground(string hideBackgroundName, string hideBackgroundAnimation)
    {
        if (mCurrentBackground == null)
        {
            mCurrentBackground = TemplateRoot.Instance.FindTemplate<TemplateBackground>(hideBackgroundName);
        }

        if (mCurrentBackground != null)
        {
            // The object is activated first so the clip can play on it. DisableAfter then turns it
            // off once the clip's length in seconds has passed.
            mCurrentBackground.gameObject.SetActive(true);

            mCurrentBackground.DisableAfter(UTGameObject.Play(mCurrentBackground.gameObject, TemplateUtResource.FindResource(hideBackgroundAnimation).AsAnimation).length);
        }
        else
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiBackgroundHide '{0}' can't find background: {1}", name, hideBackgroundName));
        }
    }
}
