using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Show expression command background.
/// </summary>
public class ExpressionCommandUiBackgroundShow : ExpressionCommand
{
    /// <summary>
    /// Each command keeps the background that its first call finds, separate from the hide
    /// command's; a name passed on later calls of the same command is ignored.
    /// </summary>
    TemplateBackground mCurrentBackground = null;

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
       
        // One parameter shows without an animation; two add the name of the show animation to
        // play.
        switch(input.Count())
        {
            case 1:
                ShowBackground(input.ElementAt(0).ValueAsString);
                break;
            case 2:
                ShowBackground(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
                break;
            default:
                Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiBackgroundShow '{0}' has incorrect parameters", name));
                break;
        }
    }

    /// <summary>
    /// Show background.
    /// </summary>
    /// <param name="showBackgroundName">Name.</param>
    public void ShowBackground(string showBackgroundName)
    {
        if (mCurrentBackground == null)
        {
            mCurrentBackground = TemplateRoot.Instance.FindTemplate<TemplateBackground>(showBackgroundName);
        }

        if (mCurrentBackground != null)
        {
            // Activated first because an inactive object cannot play its animation.
            mCurrentBackground.gameObject.SetActive(true);
            mCurrentBackground.Show();
        }
        else
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiBackgroundShow '{0}' can't find background: {1}", name, showBackgroundName));
        }
    }

    /// <summary>
    /// Show background.
    /// </summary>
    /// <param name="showBackgroundName">Name.</param>
    /// <param name="showBackgroundAnimation">Show background animation.</param>
    public void ShowBackground(string showBackgroundName, string showBackgroundAnimation)
    {
        if (mCurrentBackground == null)
        {
            mCurrentBackground = TemplateRoot.Instance.FindTemplate<TemplateBackground>(showBackgroundName);
        }

        if (mCurrentBackground != null)
        {
            mCurrentBackground.gameObject.SetActive(true);

            // Unlike the hide path, no follow-up call is scheduled after the animation ends.
            UTGameObject.Play(mCurrentBackground.gameObject, TemplateUtResource.FindResource(showBackgroundAnimation).AsAnimation);
        }
        else
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiBackgroundShow '{0}' can't find background: {1}", name, showBackgroundName));
        }
    }
}
