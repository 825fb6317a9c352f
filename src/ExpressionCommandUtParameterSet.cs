/*
 * Sets a parameter, named by the first of exactly two parameters, to a value parsed from the
 * second parameter's text.
 */
using System;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtParameterSet : ExpressionCommand
{

    IParameter mCurrentParameter;

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        switch (input.Count())
        {
            case 2:
                {
                    Set(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUtParameterSet '{0}' has incorrect parameters.", name));
                }
                break;
        }
    }

    public void Set(string parameterName, string parameterValue)
    {
        if (mCurrentParameter == null)
        {
            // The parameter is looked up by name through the template root and cached, so later
            // runs write to it whatever name they pass.
            mCurrentParameter = TemplateRoot.Instance.FindTemplate<IParameter>(parameterName);
        }

        if (mCurrentParameter != null)
        {
            // The value arrives as text and is converted by Parameter.Parse, so the type of the
            // second argument as given to the command is dropped.
            mCurrentParameter.Value = global::Parameter.Parse(parameterValue);
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUtParameterSet '{0}' can't find parameter: {1}", name, parameterName));
        }
    }
}
