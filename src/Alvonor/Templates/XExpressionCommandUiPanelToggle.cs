/*
 * Toggles a UI panel between shown and hidden. It uses either one animation played forward and
 * backward or separate show and hide Animator triggers. A static dictionary shared by all
 * instances records the last direction for each panel name, and each call flips it. Forward shows
 * the panel through ShownAfter and Backward hides it through HideAfter, each given the length
 * returned by the play or trigger call. The panel is cached per instance on its first lookup, so
 * direction state follows the name passed while the animated panel is whichever one was cached.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
    /// <summary>
    /// 界面面板翻转(命令)
    /// </summary>
    [XType( "Ui.Panel.Toggle" )]
    public class XExpressionCommandUiPanelToggle : XExpressionCommand
    {
        private const string DEFAULT_TRIGGER_SHOW = "Show";
        private const string DEFAULT_TRIGGER_HIDE = "Hide";
        /// <summary>
        /// First panel found by name; later calls reuse it without another lookup.
        /// </summary>
        private XTemplateUiPanel mCurrentPanel;
        /// <summary>
        /// Keyed by the panel name string rather than the panel object, and never cleared, so a
        /// direction carries over between instances and calls.
        /// </summary>
        private static Dictionary<string, XGameObject.PlayDirection> mPlayState = new Dictionary<string, XGameObject.PlayDirection>( );

        [XExpressionAttribute( "", null )]
        public void TogglePanel( string panelName )
        {
            // Defaults to the "Show" and "Hide" Animator triggers with no steps.
            TogglePanel( panelName, DEFAULT_TRIGGER_SHOW, DEFAULT_TRIGGER_HIDE );
        }
        [XExpressionAttribute( "", null )]
        public void TogglePanel( string panelName, string toggleAnimationName )
        {
            if ( mCurrentPanel == null )
            {
                mCurrentPanel = XTemplateRoot.Instance.FindTemplate<XTemplateUiPanel>( panelName );
            }
            if ( mCurrentPanel != null )
            {
                // A name with no recorded state is treated as hidden, so its first toggle always
                // shows the panel, even when it is already visible.
                if ( !mPlayState.ContainsKey( panelName ) )
                {
                    mPlayState[panelName] = XGameObject.PlayDirection.Forward;
                    mCurrentPanel.ShownAfter(
                        mCurrentPanel.gameObject.Play( XTemplateUtResource.FindResource( toggleAnimationName ).AsAnimation, XGameObject.PlayDirection.Forward ) );
                }
                else
                {
                    // Example: the first call records Forward and shows, the second flips to
                    // Backward and hides, and the third flips back to Forward and shows again.
                    mPlayState[panelName] = mPlayState[panelName] == XGameObject.PlayDirection.Backward ? XGameObject.PlayDirection.Forward : XGameObject.PlayDirection.Backward;
                    if ( mPlayState[panelName] == XGameObject.PlayDirection.Forward )
                    {
                        mCurrentPanel.ShownAfter(
                            mCurrentPanel.gameObject.Play( XTemplateUtResource.FindResource( toggleAnimationName ).AsAnimation, XGameObject.PlayDirection.Forward ) );
                    }
                    else
                    {
                        // The same animation played backward serves as the hide, so one clip
                        // defines both directions.
                        mCurrentPanel.HideAfter(
                            mCurrentPanel.gameObject.Play( XTemplateUtResource.FindResource( toggleAnimationName ).AsAnimation, XGameObject.PlayDirection.Backward ) );
                    }
                }
            }
            else
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUiPanelToggle '{0}' can't find panel: {1}", name, panelName );
            }
        }
        /// <summary>
        /// Trigger variant: the show trigger fires on Forward and the hide trigger on Backward,
        /// both with no step.
        /// </summary>
        [XExpressionAttribute( "", null )]
        public void TogglePanel( string panelName, string triggerShow, string triggerHide )
        {
            if ( mCurrentPanel == null )
            {
                mCurrentPanel = XTemplateRoot.Instance.FindTemplate<XTemplateUiPanel>( panelName );
            }
            if ( mCurrentPanel != null )
            {
                if ( !mPlayState.ContainsKey( panelName ) )
                {
                    mPlayState[panelName] = XGameObject.PlayDirection.Forward;
                    mCurrentPanel.ShownAfter(
                        mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( triggerShow ) ) );
                }
                else
                {
                    mPlayState[panelName] = mPlayState[panelName] == XGameObject.PlayDirection.Backward ? XGameObject.PlayDirection.Forward : XGameObject.PlayDirection.Backward;
                    if ( mPlayState[panelName] == XGameObject.PlayDirection.Forward )
                    {
                        mCurrentPanel.ShownAfter(
                            mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( triggerShow ) ) );
                    }
                    else
                    {
                        mCurrentPanel.HideAfter(
                            mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( triggerHide ) ) );
                    }
                }
            }
            else
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUiPanelToggle '{0}' can't find panel: {1}", name, panelName );
            }
        }
        /// <summary>
        /// Same toggle as the trigger variant, except that stepShow is used only when showing and
        /// stepHide only when hiding.
        /// </summary>
        [XExpressionAttribute( "", null )]
        public void TogglePanel( string panelName, string triggerShow, string triggerHide, float stepShow, float stepHide )
        {
            if ( mCurrentPanel == null )
            {
                mCurrentPanel = XTemplateRoot.Instance.FindTemplate<XTemplateUiPanel>( panelName );
            }
            if ( mCurrentPanel != null )
            {
                if ( !mPlayState.ContainsKey( panelName ) )
                {
                    mPlayState[panelName] = XGameObject.PlayDirection.Forward;
                    mCurrentPanel.ShownAfter(
                        mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( triggerShow ), stepShow ) );
                }
                else
                {
                    mPlayState[panelName] = mPlayState[panelName] == XGameObject.PlayDirection.Backward ? XGameObject.PlayDirection.Forward : XGameObject.PlayDirection.Backward;
                    if ( mPlayState[panelName] == XGameObject.PlayDirection.Forward )
                    {
                        mCurrentPanel.ShownAfter(
                            mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( triggerShow ), stepShow ) );
                    }
                    else
                    {
                        mCurrentPanel.HideAfter(
                            mCurrentPanel.gameObject.SetAnimatorTrigger( Animator.StringToHash( triggerHide ), stepHide ) );
                    }
                }
            }
            else
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUiPanelToggle '{0}' can't find panel: {1}", name, panelName );
            }
        }
    }
}
