/*
 * Shows a UI panel found by name by activating it and starting either an animation resource or an
 * Animator trigger. The panel is cached in an instance field on the first lookup and reused by
 * later calls whatever name they pass. Unlike the hide and toggle commands, no ShownAfter or
 * HideAfter is scheduled here; the panel is only activated and animated.
 */
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
    /// <summary>
    /// 界面面板展示(命令)
    /// </summary>
    [XType( "Ui.Panel.Show" )]
    public class XExpressionCommandUiPanelShow : XExpressionCommand
    {
        private const string DEFAULT_TRIGGER = "Show";
        private XTemplateUiPanel mCurrentPanel;

        [XExpressionAttribute( "", null )]
        public void ShowPanel( string panelName )
        {
            // Uses the default "Show" trigger through the object overload.
            ShowPanel( panelName, ( object )DEFAULT_TRIGGER );
        }
        [XExpressionAttribute( "", null )]
        public void ShowPanel( string panelName, object animationOrTriggerOrStep )
        {
            if ( mCurrentPanel == null )
            {
                mCurrentPanel = XTemplateRoot.Instance.FindTemplate<XTemplateUiPanel>( panelName );
            }
            if ( mCurrentPanel != null )
            {
                // Activated before animating so that its animation or Animator runs.
                mCurrentPanel.gameObject.SetActive( true );
                // A numeric argument is the step for the default "Show" trigger. Any other value
                // is turned into text and tried as an animation resource, then as a trigger name.
                // Example: ShowPanel("Inventory", 0.25f) fires "Show" at step 0.25.
                if ( XNumber.IsNumber( animationOrTriggerOrStep ) )
                {
                    mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( DEFAULT_TRIGGER ),
                                                               XObject.CastConvertTo<float>( animationOrTriggerOrStep ) );
                }
                else
                {
                    var res = XTemplateUtResource.FindResource( animationOrTriggerOrStep.ToString( ) );
                    if ( res != null )
                    {
                        mCurrentPanel.gameObject.Play( res.AsAnimation );
                    }
                    else
                    {
                        mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( animationOrTriggerOrStep.ToString( ) ) );
                    }
                }
            }
            else
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUiPanelShow '{0}' can't find panel: {1}", name, panelName );
            }
        }
        /// <summary>
        /// The step is used only on the trigger path; a resource plays without it.
        /// </summary>
        [XExpressionAttribute( "", null )]
        public void ShowPanel( string panelName, string animationOrTrigger, float step )
        {
            if ( mCurrentPanel == null )
            {
                mCurrentPanel = XTemplateRoot.Instance.FindTemplate<XTemplateUiPanel>( panelName );
            }
            if ( mCurrentPanel != null )
            {
                mCurrentPanel.gameObject.SetActive( true );
                var res = XTemplateUtResource.FindResource( animationOrTrigger );
                if ( res != null )
                {
                    mCurrentPanel.gameObject.Play( res.AsAnimation );
                }
                else
                {
                    mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( animationOrTrigger ), step );
                }
            }
            else
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUiPanelShow '{0}' can't find panel: {1}", name, panelName );
            }
        }
    }
}
