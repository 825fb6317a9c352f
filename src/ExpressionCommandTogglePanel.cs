/*
 * Script command that switches a UI panel between shown and hidden by playing a named animation
 * forward or backward. OnExecute needs exactly two arguments, a panel name and an animation
 * resource name, and hands them to TogglePanel. The direction last played for each panel name sits
 * in a static dictionary, so all instances of the command share it. The panel object itself is
 * cached separately by each instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Alvonor.Core.XGameObject;

/// <summary>
/// Toggle panel.
/// </summary>
public class ExpressionCommandTogglePanel : ExpressionCommand
{
    TemplateUiPanel mCurrentPanel;
    /// <summary>
    /// Keyed by panel name, this holds the direction of the last animation started for that panel.
    /// </summary>
    static Dictionary<string, PlayDirection> mPlayState = new Dictionary<string, PlayDirection>();

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        var countInput = input.Count();
        if (countInput != 2)
        {
			Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandTogglePanel '{0}' has incorrect parameters.", name));
            return;
        }

        TogglePanel(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
    }

    /// <summary>
    /// Toggle panel.
    /// </summary>
    public void TogglePanel(string togglePanelName, string toggleAnimationName)
    {
        if (mCurrentPanel == null)
        {
            mCurrentPanel = TemplateRoot.Instance.FindTemplate<TemplateUiPanel>(togglePanelName);
        }

        if (mCurrentPanel != null)
        {
            // A name not seen before always starts by playing forward and showing the panel.
            if (!mPlayState.ContainsKey(togglePanelName))
            {
                mPlayState[togglePanelName] = PlayDirection.Forward;
                mCurrentPanel.ShownAfter(UTGameObject.Play(mCurrentPanel.gameObject, TemplateUtResource.FindResource(toggleAnimationName).AsAnimation, PlayDirection.Forward));
            }
            else
            {
                // Flip the stored direction. On the second call for a name, Forward becomes
                // Backward and the panel is disabled after the clip; on the third call it is
                // Forward again and the panel is shown.
                mPlayState[togglePanelName] = mPlayState[togglePanelName] == PlayDirection.Backward ? PlayDirection.Forward : PlayDirection.Backward;

                if (mPlayState[togglePanelName] == PlayDirection.Forward)
                {
                    mCurrentPanel.ShownAfter(UTGameObject.Play(mCurrentPanel.gameObject, TemplateUtResource.FindResource(toggleAnimationName).AsAnimation, PlayDirection.Forward));
                }
                else
                {
                    mCurrentPanel.DisableAfter(UTGameObject.Play(mCurrentPanel.gameObject, TemplateUtResource.FindResource(toggleAnimationName).AsAnimation, PlayDirection.Backward));
                }
            }
        }
        else
        {
			Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandTogglePanel '{0}' can't find panel: {1}", name, togglePanelName));
        }
    }
}
