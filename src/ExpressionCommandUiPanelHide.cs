/*
 * Script command that hides a UI panel template, either at once or after a named animation.
 * OnExecute takes one argument, the panel name, or two, adding an animation resource name; other
 * counts are logged. The panel is looked up on the first call and cached by each instance, so
 * later calls act on that panel whatever name they pass.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Hide expression command panel.
/// </summary>
public class ExpressionCommandUiPanelHide : ExpressionCommand
{
    TemplateUiPanel mCurrentPanel;

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {

        switch(input.Count())
        {
            case 1:
                HidePanel(input.ElementAt(0).ValueAsString);
                break;
            case 2:
                HidePanel(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
                break;
            default:
                Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiPanelHide '{0}' has incorrect parameters", name));
                break;
        }
    }

    /// <summary>
    /// Hide panel.
    /// </summary>
    /// <param name="hidePanelName">Name.</param>
    public void HidePanel(string hidePanelName)
    {
        if (mCurrentPanel == null)
        {
            mCurrentPanel = TemplateRoot.Instance.FindTemplate<TemplateUiPanel>(hidePanelName);
        }

        if (mCurrentPanel != null)
        {
            Alvonor.Core.XLog.Out("ExpressionCommandUiPanelHide: {0}", mCurrentPanel.gameObject.name);

            // The panel is deactivated immediately, with no animation and no delay.
            mCurrentPanel.gameObject.SetActive(false);
        }
        else
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiPanelHide '{0}' can't find panel: {1}", name, hidePanelName));
        }
    }

    /// <summary>
    /// Hide panel.
    /// </summary>
    /// <param name="hidePanelName">Name.</param>
    /// <param name="hidePanelAnimation">Hide panel animation.</param>
    public void HidePanel(string hidePanelName, string hidePanelAnimation)
    {
        if (mCurrentPanel == null)
        {
            mCurrentPanel = TemplateRoot.Instance.FindTemplate<TemplateUiPanel>(hidePanelName);
        }

        if (mCurrentPanel != null)
        {
            // The panel is activated before playing, so one that is already inactive can still run
            // its hide clip. DisableAfter turns it off once the clip's length in seconds has
            // passed.
            mCurrentPanel.gameObject.SetActive(true);

            mCurrentPanel.DisableAfter(UTGameObject.Play(mCurrentPanel.gameObject, TemplateUtResource.FindResource(hidePanelAnimation).AsAnimation).length);
        }
        else
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiPanelHide '{0}' can't find panel: {1}", name, hidePanelName));
        }
    }
}
