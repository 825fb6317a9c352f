/*
 * Script command that records a transaction through TemplateInAnalytics, which is found during
 * OnParse. OnExecute needs exactly three arguments: an id, an amount and a currency. It reports an
 * error for any other count, or when no template was found.
 */
using static Expression;
using System.Linq;

public class ExpressionCommandInAnalyticsTransaction : ExpressionCommand {
    public ExpressionCommandInAnalyticsTransaction() {
    }

    private TemplateInAnalytics mTemplate;

    protected override void OnParse( Expression.Interpreter interpreter ) {
        base.OnParse( interpreter );
        mTemplate = TemplateRoot.Instance.FindTemplate<TemplateInAnalytics>();
    }

    protected override void OnExecute( System.Collections.Generic.IEnumerable<IParameter> input, IParameter result ) {
        if ( mTemplate == null ) {
            Alvonor.Core.XLog.OutError( string.Format( "ExpressionCommandAppAnalyticsTransaction '{0}' can't find TemplateInAnalytics", name ) );
        }
        else if ( input.Count() == 3 ) {
            IParameter amount = input.ElementAt( 1 );
            // The amount is read as a float only when the argument is a float, otherwise as an
            // integer. A whole amount such as 100 therefore reaches decimal without passing
            // through float.
            AppAnalyticsTransaction( input.ElementAt( 0 ).ValueAsString, amount.IsFloat ? ( decimal )amount.ValueAsFloat : amount.ValueAsInteger, input.ElementAt( 2 ).ValueAsString );
        }
        else {
            Alvonor.Core.XLog.OutError( string.Format( "ExpressionCommandAppAnalyticsTransaction '{0}' has incorrect parameters", name ) );
        }

    }

    public void AppAnalyticsTransaction( string id, decimal amount, string currency ) {
        mTemplate.LogTransaction( id, amount, currency );
    }
}
