/*
 * Script command that passes one string argument to TemplateInAnalytics.LogUserId. The template is
 * resolved from TemplateRoot during OnParse. OnExecute reports an error when that lookup failed or
 * when the argument count is not exactly one.
 */
using static Expression;
using System.Linq;

public class ExpressionCommandInAnalyticsSendUserId : ExpressionCommand {
    public ExpressionCommandInAnalyticsSendUserId() {
    }

    private TemplateInAnalytics mTemplate;

    protected override void OnParse( Expression.Interpreter interpreter ) {
        base.OnParse( interpreter );
        mTemplate = TemplateRoot.Instance.FindTemplate<TemplateInAnalytics>();
    }

    protected override void OnExecute( System.Collections.Generic.IEnumerable<IParameter> input, IParameter result ) {
        if ( mTemplate == null ) {
            Alvonor.Core.XLog.OutError( string.Format( "ExpressionCommandAppAnalyticsSendUserId '{0}' can't find TemplateInAnalytics", name ) );
        }
        else if ( input.Count() == 1 ) {
            SendUserID( input.ElementAt( 0 ).ValueAsString );
        }
        else {
            Alvonor.Core.XLog.OutError( string.Format( "ExpressionCommandAppAnalyticsSendUserId '{0}' has incorrect parameters", name ) );
        }

    }

    /// <summary>
    /// Calls the cached template with no null check, so a direct call relies on OnParse having
    /// found it.
    /// </summary>
    public void SendUserID( string id ) {
        mTemplate.LogUserId( id );
    }
}
