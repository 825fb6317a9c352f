/*
 * Plays an animation resource on a template's GameObject, either the command's owner or a template
 * found by name. The target is cached in one field shared by both overloads. Once either overload
 * has set it, later calls play on that template and skip the owner or name lookup.
 */
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
    /// <summary>
    /// 动画资源播放(命令)
    /// </summary>
    [XType( "Ut.Animation.Play" )]
    public class XExpressionCommandUtAnimationPlay : XExpressionCommand
    {
        private XTemplateBase mCurrentTemplate;

        [XExpressionAttribute( "", null )]
        public void PlayAnimation( string animationName )
        {
            if ( mCurrentTemplate == null )
            {
                // The command's owner template is the default target.
                mCurrentTemplate = Owner;
            }
            if ( mCurrentTemplate != null )
            {
                mCurrentTemplate.gameObject.Play( XTemplateUtResource.FindResource( animationName ).AsAnimation );
            }
            else
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUtAnimationPlay '{0}' can't find parent template", name );
            }
        }
        [XExpressionAttribute( "", null )]
        public void PlayAnimation( string templateName, string animationName )
        {
            if ( mCurrentTemplate == null )
            {
                mCurrentTemplate = XTemplateRoot.Instance.FindTemplate<XTemplateBase>( templateName );
            }
            if ( mCurrentTemplate != null )
            {
                mCurrentTemplate.gameObject.Play( XTemplateUtResource.FindResource( animationName ).AsAnimation );
            }
            else
            {
                // Logged only when the name lookup finds nothing and no template was cached
                // before.
                XLog.OutError( "[COMMAND] XExpressionCommandUtAnimationPlay '{0}' can't find template: {1}", name, templateName );
            }
        }
    }
}
