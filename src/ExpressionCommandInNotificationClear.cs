/*
 * Script command that takes no arguments and clears and cancels all notifications through
 * TemplateInNotification, which is resolved once in OnParse. A wrong argument count is reported
 * through Unity's Debug.LogError.
 */
using static Expression;
using System.Linq;
using UnityEngine;

public class ExpressionCommandInNotificationClear : ExpressionCommand {
    public ExpressionCommandInNotificationClear() {
    }

    private TemplateInNotification inNotification;

    protected override void OnParse( Expression.Interpreter interpreter ) {
        base.OnParse( interpreter );
        inNotification = TemplateRoot.Instance.FindTemplate<TemplateInNotification>();
    }

    protected override void OnExecute( System.Collections.Generic.IEnumerable<IParameter> input, IParameter result ) {
        if ( input.Count() == 0 ) {
            Clear();
        }
        else {
            Debug.LogError( "Wrong count of parameters in ExpressionCommandInNotify name : " + name );
        }

    }


    /// <summary>
    /// There is no null check here, so this relies on the lookup in OnParse having found the
    /// template.
    /// </summary>
    public void Clear() {
        inNotification.ClearAndCancelAll();
    }

}
