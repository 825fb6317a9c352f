/*
 * Script command that logs an analytics event through TemplateInAnalytics. The template is looked
 * up once when the command is parsed, so OnParse must run before OnExecute. Execution accepts
 * either an event id alone or an event id plus an integer count. It logs an error for any other
 * argument count, or when no template was found.
 */
using static Expression;
using System.Linq;
using UnityEngine;
using Alvonor.Core;

public class ExpressionCommandInAnalyticsLog : ExpressionCommand {
    public ExpressionCommandInAnalyticsLog() {
    }

    private TemplateInAnalytics mTemplate;

    protected override void OnParse( Expression.Interpreter interpreter ) {
        base.OnParse( interpreter );
        mTemplate = TemplateRoot.Instance.FindTemplate<TemplateInAnalytics>();
    }

    protected override void OnExecute( System.Collections.Generic.IEnumerable<IParameter> input, IParameter result ) {
        XLog.Out( "Log" );
        if ( mTemplate == null ) {
            XLog.OutError( string.Format( "ExpressionCommandAppAnalyticsLog '{0}' can't find TemplateInAnalytics", name ) );
        }
        else if ( input.Count() == 1 ) {
            LogEvent( input.ElementAt( 0 ).ValueAsString );
        }
        else if ( input.Count() == 2 ) {
            LogEvent( input.ElementAt( 0 ).ValueAsString, input.ElementAt( 1 ).ValueAsInteger );
        }
        else {
            XLog.OutError( string.Format( "ExpressionCommandAppAnalyticsLog '{0}' has incorrect parameters", name ) );
        }

    }

    /// <summary>
    /// Unlike OnExecute, these public overloads assume mTemplate was found and do no null check of
    /// their own.
    /// </summary>
    public void LogEvent( string eventId ) {
        mTemplate.LogEvent( eventId );
    }

    public void LogEvent( string eventId, int count ) {
        mTemplate.LogEvent( eventId, count );
    }
}
