/*
 * Script command that sends a category, parameter and value to analytics. OnExecute requires
 * exactly three arguments and passes the third on as a raw object. AnalyticsLog hands that object
 * unchanged to TemplateAnalyticsUnity when it exists. Otherwise it converts the value to an int
 * for TemplateAnalytics, and it logs an error when neither singleton exists.
 */
using static Expression;
using System.Linq;
using UnityEngine;
using Alvonor.Core;

public class ExpressionCommandAnalyticsLog : ExpressionCommand {
    public ExpressionCommandAnalyticsLog() {
    }

    protected override void OnExecute( System.Collections.Generic.IEnumerable<IParameter> input, IParameter result ) {
        int inputCount = input.Count();
        if ( inputCount == 3 ) {
            AnalyticsLog( input.ElementAt( 0 ).ValueAsString, input.ElementAt( 1 ).ValueAsString, input.ElementAt( 2 ).Value );
        }
        else {
            XLog.OutError( string.Format( "ExpressionCommandAnalyticsLog '{0}' has incorrect parameters", name ) );
        }

    }

    public void AnalyticsLog( string category, string parameter, object value ) {
        if ( TemplateAnalyticsUnity.Instance != null ) {
            TemplateAnalyticsUnity.Instance.Log( category, parameter, value );
        }
        else if ( TemplateAnalytics.Instance != null ) {
            // The fallback accepts only int, float and bool; any other type, such as double or
            // string, goes to the error branch.
            if ( value is int ) {
                TemplateAnalytics.Instance.Log( category, parameter, ( int )value );
            }
            else if ( value is float ) {
                // Mathf.RoundToInt rounds halves to the even neighbour, so 2.5 becomes 2 and 3.5
                // becomes 4.
                TemplateAnalytics.Instance.Log( category, parameter, Mathf.RoundToInt( ( float )value ) );
            }
            else if ( value is bool ) {
                // The bool is sent as 1 for true and 0 for false.
                TemplateAnalytics.Instance.Log( category, parameter, ( bool )value ? 1 : 0 );
            }
            else {
                XLog.OutError( "ExpressionCommandAnalyticsLog - incorect value: category={0}, action={1}, value={2};", category, parameter, value );
            }
        }
        else {
            XLog.OutError( "ExpressionCommandAnalyticsLog - please define 'TemplateAnalyticsUnity' in Templates Configuration file" );
        }
    }
}
