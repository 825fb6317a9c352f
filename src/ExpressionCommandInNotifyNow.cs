/*
 * Script command that takes exactly one argument, a notification id, and passes it as a string to
 * TemplateInNotification.NotifyNow. The template is looked up in OnParse. Any other argument count
 * logs an error through Debug.LogError.
 */
using static Expression;
using System.Linq;
using UnityEngine;

public class ExpressionCommandInNotifyNow : ExpressionCommand {
    public ExpressionCommandInNotifyNow() {
    }

    private TemplateInNotification inNotification;

    protected override void OnParse( Expression.Interpreter interpreter ) {
        base.OnParse( interpreter );
        inNotification = TemplateRoot.Instance.FindTemplate<TemplateInNotification>();
    }

    protected override void OnExecute( System.Collections.Generic.IEnumerable<IParameter> input, IParameter result ) {
        if ( input.Count() == 1 ) {
            NotifyNow( input.ElementAt<IParameter>( 0 ).ValueAsString );
        }
        else {
            Debug.LogError( "Wrong count of parameters in ExpressionCommandInNotify name : " + name );
        }

    }


    /// <summary>
    /// Relies on OnParse having set inNotification; nothing here checks it for null.
    /// </summary>
    public void NotifyNow( string id ) {
        inNotification.NotifyNow( id );
    }

}
