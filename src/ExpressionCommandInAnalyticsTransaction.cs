using static Expression;
using System.Linq;

/// <summary>
/// Script command that logs a transaction. It takes exactly three arguments: id, amount and
/// currency.
/// </summary>
public class ExpressionCommandInAnalyticsTransaction : ExpressionCommand {
    public ExpressionCommandInAnalyticsTransaction() {
    }

    private TemplateInAnalytics mTemplate;

    /// <summary>
    /// The template is resolved once at parse time, not on each execution.
    /// </summary>
    protected override void OnParse( Expression.Interpreter interpreter ) {
        base.OnParse( interpreter );
        mTemplate = TemplateRoot.Instance.FindTemplate<TemplateInAnalytics>();
    }

    protected override void OnExecute( System.Collections.Generic.IEnumerable<IParameter> input, IParameter result ) {
        if ( input.Count() == 3 ) {
            // The amount is read as an integer and converted implicitly to decimal, so it always
            // reaches LogTransaction as a whole number.
            AppAnalyticsTransaction( input.ElementAt( 0 ).ValueAsString, input.ElementAt( 1 ).ValueAsInteger, input.ElementAt( 2 ).ValueAsString );
        }
        else {
            Alvonor.Core.XLog.OutError( string.Format( "ExpressionCommandAppAnalyticsTransaction '{0}' has incorrect parameters", name ) );
        }

    }

    public void AppAnalyticsTransaction( string id, decimal amount, string currency ) {
        mTemplate.LogTransaction( id, amount, currency );
    }
}
