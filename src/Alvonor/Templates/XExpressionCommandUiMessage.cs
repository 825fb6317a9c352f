/*
 * Sends a named message to the nearest UI menu found searching upward from the command's template,
 * as a command that takes one parameter. Two subclasses ignore their input and send the fixed
 * names "Apply" and "Cancel" through the same lookup.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
    /// <summary>
    /// 界面对更发送消息(命令)
    /// </summary>
    [XType( "Ui.Message" )]
    public class XExpressionCommandUiMessage : XExpressionCommand
    {
        /// <summary>
        /// Looked up on the first Message call and reused for every later one.
        /// </summary>
        private XTemplateUiMenu mCurrentMenu;
        protected override void OnInvoke( IEnumerable<XIParameter> input, ref XIParameter result )
        {
            XLog.Out( "[COMMAND] XExpressionCommandUiMessage.OnExecute(...) " );

            // Exactly one parameter is accepted; any other count logs an error and sends nothing.
            if ( input.Count( ) != 1 )
            {
                XLog.OutError( "[COMMAND] XExpressionCommandUiMessage '{0}' has incorrect parameters", name );
                return;
            }

            Message( XParameter.ValueConvertTo<string>( input.First( ) ) );
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <returns>无</returns>
        /// <param name="message">名称</param>
        public void Message( string message )
        {
            if ( mCurrentMenu == null )
            {
                mCurrentMenu = base.gameObject.GetComponent<XTemplateBase>( ).FindTemplate<XTemplateUiMenu>( null, XFindTemplateDirection.Up );
            }
            // Unity's SendMessage calls the method with this name on every MonoBehaviour on the
            // menu's GameObject. DontRequireReceiver keeps it silent when none has one.
            mCurrentMenu.gameObject.SendMessage( message, SendMessageOptions.DontRequireReceiver );
        }
    }

    /// <summary>
    /// 界面菜单应用(命令)
    /// </summary>
    [XType( "Ui.Message.Apply" )]
    public class XExpressionCommandUiMessageApply : XExpressionCommandUiMessage
    {
        protected override void OnInvoke( IEnumerable<XIParameter> input, ref XIParameter result )
        {
            XLog.Out( "[COMMAND] XExpressionCommandUiMessageApply.OnExecute(...) " );

            // Parameters are ignored; the fixed "Apply" message goes to the menu found by the base
            // class lookup.
            Message( "Apply" );
        }
    }

    /// <summary>
    /// 界面菜单取消(命令)
    /// </summary>
    [XType( "Ui.Message.Cancel" )]
    public class XExpressionCommandUiMessageCancel : XExpressionCommandUiMessage
    {
        protected override void OnInvoke( IEnumerable<XIParameter> input, ref XIParameter result )
        {
            XLog.Out( "[COMMAND] XExpressionCommandUiMessageCancel.OnExecute(...) " );

            Message( "Cancel" );
        }
    }
}
