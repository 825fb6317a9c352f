/*
 * Script command that shows a UI panel template, optionally playing a named animation on it. One
 * argument is the panel name, and two add an animation resource name; other counts are logged as
 * errors. The first panel found is cached by each instance. A failed lookup leaves the cache null,
 * so the next call searches again.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Show expression command panel.
/// </summary>
public class ExpressionCommandUiPanelShow : ExpressionCommand
{
    TemplateUiPanel mCurrentPanel;

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        
        switch(input.Count())
        {
            case 1:
                ShowPanel(input.ElementAt(0).ValueAsString);
                break;
            case 2:
                ShowPanel(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
                break;
            default:
                Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiPanelShow '{0}' has incorrect parameters", name));
                break;
        }
    }

    /// <summary>
    /// Show panel.
    /// </summary>
    /// <param name="showPanelName">Name.</param>
    public void ShowPanel(string showPanelName)
    {
        if (mCurrentPanel == null)
        {
            mCurrentPanel = TemplateRoot.Instance.FindTemplate<TemplateUiPanel>(showPanelName);
        }

        if (mCurrentPanel != null)
        {
            Alvonor.Core.XLog.Out("ExpressionCommandUiPanelShow: {0}", mCurrentPanel.gameObject.name);

            // Activating the panel is enough to show it; no animation is played.
            mCurrentPanel.gameObject.SetActive(true);
        }
        else
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiPanelShow '{0}' can't find panel: {1}", name, showPanelName));
        }
    }

    /// <summary>
    /// Show panel.
    /// </summary>
    /// <param name="showPanelName">Name.</param>
    /// <param name="showPanelAnimation">Show panel animation.</param>
    public void ShowPanel(string showPanelName, string showPanelAnimation)
    {
        if (mCurrentPanel == null)
        {
            mCurrentPanel = TemplateRoot.Instance.FindTemplate<TemplateUiPanel>(showPanelName);
        }

        if (mCurrentPanel != null)
        {
            mCurrentPanel.gameObject.SetActive(true);

            // The clip is started after activation. Its length is not used, so nothing is
            // scheduled for when it ends.
            UTGameObject.Play(mCurrentPanel.gameObject, TemplateUtResource.FindResource(showPanelAnimation).AsAnimation);
        }
        else
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiPanelShow '{0}' can't find panel: {1}", name, showPanelName));
        }
    }
}
