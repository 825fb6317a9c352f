/*
 * Script command that takes exactly one argument, a notification id, and passes it as a string to
 * TemplateInNotification.Notify. The template is looked up in OnParse. Any other argument count
 * logs an error through Debug.LogError.
 */
using static Expression;
using System.Linq;
using UnityEngine;

using Alvonor.Core;

public class ExpressionCommandInNotify : ExpressionCommand {
    public ExpressionCommandInNotify() {
    }

    private TemplateInNotification inNotification;

    protected override void OnParse( Expression.Interpreter interpreter ) {
        base.OnParse( interpreter );
        inNotification = TemplateRoot.Instance.FindTemplate<TemplateInNotification>();
    }

    protected override void OnExecute( System.Collections.Generic.IEnumerable<IParameter> input, IParameter result ) {
        if ( input.Count() == 1 ) {
            Notify( input.ElementAt<IParameter>( 0 ).ValueAsString );
        }
        else {
            Debug.LogError( "Wrong count of parameters in ExpressionCommandInNotify name : " + name );
        }

    }


    /// <summary>
    /// Relies on OnParse having set inNotification; nothing here checks it for null.
    /// </summary>
    public void Notify( string id ) {
        inNotification.Notify( id );
    }

}
