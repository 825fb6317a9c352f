/*
 * Script command that records a purchase with analytics. OnExecute checks for exactly three
 * arguments and passes them to AnalyticsBuy. AnalyticsBuy prefers TemplateAnalyticsUnity.Instance,
 * falls back to TemplateAnalytics.Instance, and logs an error when neither singleton exists.
 */
using static Expression;
using System.Linq;
using UnityEngine;
using Alvonor.Core;

public class ExpressionCommandAnalyticsBuy : ExpressionCommand {
    public ExpressionCommandAnalyticsBuy() {
    }

    protected override void OnExecute( System.Collections.Generic.IEnumerable<IParameter> input, IParameter result ) {
        int inputCount = input.Count();
        if ( inputCount == 3 ) {
            // The arguments are the product id, the price and the currency name; the price is read
            // as a float and converted to decimal. Any other argument count only logs an error.
            AnalyticsBuy( input.ElementAt( 0 ).ValueAsString, ( decimal )input.ElementAt( 1 ).ValueAsFloat, input.ElementAt( 2 ).ValueAsString );
        }
        else {
            XLog.OutError( string.Format( "ExpressionCommandAnalyticsBuy '{0}' has incorrect parameters", name ) );
        }

    }

    public void AnalyticsBuy( string productId, decimal price, string currencyName ) {
        if ( TemplateAnalyticsUnity.Instance != null ) {
            TemplateAnalyticsUnity.Instance.Buy( productId, price, currencyName );
        }
        else if ( TemplateAnalytics.Instance != null ) {
            // The fallback takes an int, so the price is truncated toward zero: 4.99 becomes 4.
            TemplateAnalytics.Instance.Log( productId, currencyName, ( int )price );
        }
        else {
            XLog.OutError( "ExpressionCommandAnalyticsBuy - please define 'TemplateAnalyticsUnity' in Templates Configuration file" );
        }
    }
}
