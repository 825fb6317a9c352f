/*
 * Parses a literal text value, quoted or bare, into a composite format string in which each
 * embedded array becomes a numbered placeholder backed by a child expression. At execution it
 * fills those placeholders with the input values.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using UnityEngine;

[Description("Headers/Value")]
public class ExpressionBaseString : ExpressionBase
{
    /// <summary>
    /// Format string built by OnParse. For text a[...]b it holds "a{0}b", and it stays empty when
    /// no characters or arrays were collected.
    /// </summary>
    string mString;

    #region implemented abstract members of ExpressionBase
    protected override void OnParse (Interpreter interpreter)
    {
        StringBuilder stringBuilder = new StringBuilder ();
        // Quoted form: starts on the string symbol and ends at the next string symbol. The bare
        // form below also ends at a delimiter.
        if (interpreter.IsString ()) {
            interpreter.MoveNext (); // skip string symbol
            do {
                if (interpreter.IsArrayEnter ()) {
                    // The placeholder index is the child count before the array is added, so the
                    // first array gives {0} and the second {1}, matching the order of the
                    // children.
                    stringBuilder.Append ("{" + Children.Count ().ToString () + "}");
                    AddExpression (interpreter, interpreter.CreateArray ());
                } else if (interpreter.IsArrayExit ()) {
                    // Stepping back leaves the array exit for the enclosing parser to consume.
                    interpreter.MovePrev ();
                    break;
                } else if (interpreter.IsString ()) {
                    break;
                } else {
                    stringBuilder.Append (interpreter.Current);
                }
            } while(interpreter.MoveNext ());
            mString = stringBuilder.ToString ();
        } else {
            do {
                if (interpreter.IsArrayEnter ()) {
                    stringBuilder.Append ("{" + Children.Count ().ToString () + "}");
                    AddExpression (interpreter, interpreter.CreateArray ());
                } else if (interpreter.IsArrayExit ()) {
                    interpreter.MovePrev ();
                    break;
                } else if (interpreter.IsDelimiter ()) {
                    // Same step back, so the caller still sees the delimiter.
                    interpreter.MovePrev ();
                    break;
                } else if (interpreter.IsString ()) {
                    break;
                } else {
                    stringBuilder.Append (interpreter.Current);
                }
            } while(interpreter.MoveNext ());
            mString = stringBuilder.ToString ();
        }
    }

    protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
    {
        // With no text the result is left untouched. With no inputs the text is used as is,
        // without formatting.
        if (!string.IsNullOrEmpty (mString)) {
            result.Value = input.Any () ? string.Format (mString, input.Select ((IParameter i) => i.Value).ToArray ()) : mString;
        }
    }
    #endregion
    public override string ToString ()
    {
        // Shows the text with each child's current result in its placeholder. An empty string
        // stands in where a child has no result or a null value.
        return string.Format ("{0}({1})", GetType ().Name, (string.Format (mString, Children.Select ((ExpressionBase c) => c.Result == null ? string.Empty : c.Result.Value == null ? string.Empty : c.Result.Value.ToString ()).ToArray ())));
    }
}
