/*
 * Evaluates a one-line arithmetic statement over script parameters, such as "score+=10" or
 * "a=b*c". The first run parses the text into a result parameter, two operands and an operation
 * delegate kept in fields; each run then applies that delegate, so the text is parsed only once
 * per command instance. Operands are read as doubles, and the result is written back in the result
 * parameter's own type.
 */
using System;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtMath : ExpressionCommand
{
    delegate void OperationDelegate(IParameter result, IParameter operandA, IParameter operandB);
    IParameter mResult;
    IParameter mOperandA;
    IParameter mOperandB;
    /// <summary>
    /// Null until a parse succeeds; while it stays null, each run parses again and logs an error.
    /// </summary>
    OperationDelegate mOperation;


    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        Int32 count = input.Count();
        switch (count)
        {
            case 1:
                {
                    Math(input.FirstOrDefault().ValueAsString);
                }
                break;
                                
            default:
                {
                    XLog.OutError("ExpressionCommandUtMath - '{0}' has incorrect parameters", name);
                }
                break;
        }
    }

    public void Math(string expression)
    {
        // Later runs reuse the parsed fields and ignore the expression argument, even if it
        // differs.
        if (mOperation == null)
        {
            Parse(expression);
        }
        if (mOperation != null)
        {
            mOperation(mResult, mOperandA, mOperandB);
        }
        else
        {
            XLog.OutError("ExpressionCommandUtMath - '{0}' expression contains errors: {1}", name, expression);
        }
    }

    void Parse(string expression)
    {
        // An exception, such as fewer than three names reaching the indexing below, is swallowed
        // before mOperation is assigned, which leaves it null for Math to report.
        try
        {
            // The branches go in this order because "++", "+=" and the others contain the
            // single-character tokens of the last branch and would be split wrongly there.
            if (expression.Contains("++", "--"))
            {
                // For "x++" the split yields ["x"]: x is both the result and the first operand and
                // the literal 1 is the second, giving x = x + 1.
                string[] parameterNames = expression.Split(new[] { "++", "--" }, StringSplitOptions.RemoveEmptyEntries).ToArray();

                mResult = GetParameter(parameterNames.FirstOrDefault());
                mOperandA = GetParameter(parameterNames.FirstOrDefault());
                mOperandB = GetParameter("1");

                if (expression.Contains("++"))
                {
                    mOperation += Add;
                }
                else if (expression.Contains("--"))
                {
                    mOperation += Sub;
                }
            }
            else if (expression.Contains("+=", "-=", "*=", "/="))
            {
                // For "x*=3" the split yields ["x", "3"]: x is the result and operandA and 3 is
                // operandB, so each run computes x = x * 3.
                string[] parameterNames = expression.Split(new[] { "+=", "-=", "*=", "/=" }, StringSplitOptions.RemoveEmptyEntries).ToArray();

                mResult = GetParameter(parameterNames.FirstOrDefault());
                mOperandA = GetParameter(parameterNames.FirstOrDefault());
                mOperandB = GetParameter(parameterNames.LastOrDefault());

                if (expression.Contains("+="))
                {
                    mOperation += Add;
                }
                else if (expression.Contains("-="))
                {
                    mOperation += Sub;
                }
                else if (expression.Contains("*="))
                {
                    mOperation += Mul;
                }
                else if (expression.Contains("/="))
                {
                    mOperation += Div;
                }
            }
            else if (expression.Contains("+", "-", "*", "/", "="))
            {
                // For "a=b+c" the split yields ["a", "b", "c"]; spaces are kept, so they reach
                // GetParameter as part of the names.
                string[] parameterNames = expression.Split(new[] { "+", "-", "*", "/", "=" }, StringSplitOptions.RemoveEmptyEntries).ToArray();

                mResult = GetParameter(parameterNames[0]);
                mOperandA = GetParameter(parameterNames[1]);
                mOperandB = GetParameter(parameterNames[2]);

                if (expression.Contains("+"))
                {
                    mOperation += Add;
                }
                else if (expression.Contains("-"))
                {
                    mOperation += Sub;
                }
                else if (expression.Contains("*"))
                {
                    mOperation += Mul;
                }
                else if (expression.Contains("/"))
                {
                    mOperation += Div;
                }
            }
        }
        catch
        {

        }
    }

    void Add(IParameter result, IParameter operandA, IParameter operandB)
    {
        SetValue(result, GetValue(operandA) + GetValue(operandB));
    }

    void Sub(IParameter result, IParameter operandA, IParameter operandB)
    {
        SetValue(result, GetValue(operandA) - GetValue(operandB));
    }

    void Mul(IParameter result, IParameter operandA, IParameter operandB)
    {
        SetValue(result, GetValue(operandA) * GetValue(operandB));
    }

    void Div(IParameter result, IParameter operandA, IParameter operandB)
    {
        // Division is done in doubles and truncated only by SetValue: x/=2 with integer x = 7
        // gives 3.5, which is stored as 3.
        SetValue(result, GetValue(operandA) / GetValue(operandB));
    }

    double GetValue(IParameter parameter)
    {
        double value = 0;
        if (parameter.IsFloat)
        {
            value = parameter.ValueAsFloat;
        }
        else if (parameter.IsInteger)
        {
            value = parameter.ValueAsInteger;
        }
        return value;
    }

    /// <summary>
    /// A float result gets the value cast to float, and an integer result gets (int), which
    /// truncates toward zero so -3.5 becomes -3; any other type is left unchanged.
    /// </summary>
    void SetValue(IParameter parameter, double value)
    {
        if (parameter.IsFloat)
        {
            parameter.Value = (float)value;
        }
        else if (parameter.IsInteger)
        {
            parameter.Value = (int)value;
        }
    }

    /// <summary>
    /// Resolves text through an Interpreter bound to Owner: a known parameter comes back itself, so
    /// writes reach it; a float or integer literal is wrapped in an unnamed ParameterBase; anything
    /// else gives null.
    /// </summary>
    IParameter GetParameter(String value)
    {
        Interpreter interpreter = new Interpreter(Owner, value);
        IParameter result = null;
        if (interpreter.IsParameter())
        {
            result = interpreter.AsParameter();
        }
        else if (interpreter.IsFloat())
        {
            result = new ParameterBase(String.Empty, interpreter.AsFloat());
        }
        else if (interpreter.IsInteger())
        {
            result = new ParameterBase(String.Empty, interpreter.AsInteger());
        }
        return result;
    }
}
