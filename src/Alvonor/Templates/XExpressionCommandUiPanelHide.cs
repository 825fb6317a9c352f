/*
 * Hides a UI panel found by name. It starts either an animation resource or an Animator trigger on
 * the panel and passes the returned length to HideAfter. The panel is looked up on the first call
 * and cached in an instance field, so later calls on the same command reuse it whatever name they
 * pass.
 */
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
    /// <summary>
    /// 界面面板隐藏(命令)
    /// </summary>
    [XType( "Ui.Panel.Hide" )]
    public class XExpressionCommandUiPanelHide : XExpressionCommand
    {
        private const string DEFAULT_TRIGGER = "Hide";
        private XTemplateUiPanel mCurrentPanel;

        [XExpressionAttribute( "", null )]
        public void HidePanel( string panelName )
        {
            // Defaults to the "Hide" trigger with no step.
            HidePanel( panelName, DEFAULT_TRIGGER );
        }
        [XExpressionAttribute( "", null )]
        public void HidePanel( string hidePanelName, string animationOrTriggerOrStep )
        {
            if ( mCurrentPanel == null )
            {
                mCurrentPanel = XTemplateRoot.Instance.FindTemplate<XTemplateUiPanel>( hidePanelName );
            }
            if ( mCurrentPanel != null )
            {
                // Activated first so the hide animation can play even when the panel was already
                // switched off.
                mCurrentPanel.gameObject.SetActive( true );
                // A numeric string is a step for the default Hide trigger.
                if ( XNumber.IsNumber( animationOrTriggerOrStep ) )
                {
                    mCurrentPanel.HideAfter( mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( DEFAULT_TRIGGER ),
                                                               XObject.CastConvertTo<float>( animationOrTriggerOrStep ) ) );
                }
                else
                {
                    // Non-numeric text is tried as an animation resource first, then as a trigger
                    // name. Either the clip length or the trigger call's result sets the HideAfter
                    // delay.
                    var res = XTemplateUtResource.FindResource( animationOrTriggerOrStep );
                    if ( res != null )
                    {
                        mCurrentPanel.HideAfter( mCurrentPanel.gameObject.Play( XTemplateUtResource.FindResource( animationOrTriggerOrStep ).AsAnimation ).length );
                    }
                    else
                    {
                        mCurrentPanel.HideAfter( mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( animationOrTriggerOrStep ) ) );
                    }
                }
            }
            else
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUiPanelHide '{0}' can't find panel: {1}", name, hidePanelName );
            }
        }
        /// <summary>
        /// The step applies only when animationOrTrigger is not a resource; a resource plays at its
        /// own length.
        /// </summary>
        [XExpressionAttribute( "", null )]
        public void HidePanel( string panelName, string animationOrTrigger, float step )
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
                    mCurrentPanel.HideAfter( mCurrentPanel.gameObject.Play( XTemplateUtResource.FindResource( animationOrTrigger ).AsAnimation ).length );
                }
                else
                {
                    mCurrentPanel.HideAfter( mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( animationOrTrigger ), step ) );
                }
            }
            else
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUiPanelHide '{0}' can't find panel: {1}", name, panelName );
            }
        }
    }
}
