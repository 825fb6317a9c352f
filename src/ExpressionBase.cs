/*
 * Builds a tree of expression components on a GameObject from text and evaluates it on demand.
 * Initialize with a string creates an Expression.Interpreter and parses it. OnParse checks the
 * current token and adds a child for each value, array, parameter or command. Each child parses
 * with the parent's interpreter before the parent's loop moves on. Reading Result runs Execute,
 * which first reads every child's Result, so evaluation runs bottom-up through the whole tree on
 * each read. Subclasses change parsing and evaluation by overriding OnParse and OnExecute.
 */
using System.Text;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ExpressionBase : MonoBehaviour, IExpression
{
    /// <summary>
    /// Initialize the specified owner and expression.
    /// </summary>
    /// <param name="owner">Owner.</param>
    /// <param name="expression">Expression.</param>
    public void Initialize(TemplateBase owner, string expression)
    {
        Owner = owner;
        Parent = null;

        OnParse(new Expression.Interpreter(owner, expression));
    }

    /// <summary>
    /// Initialize the specified owner, parent and interpreter.
    /// </summary>
    /// <param name="owner">Owner.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="interpreter">Interpreter.</param>
    public void Initialize(TemplateBase owner, ExpressionBase parent, Expression.Interpreter interpreter)
    {
        Owner = owner;
        Parent = parent;

        OnParse(interpreter);
    }

    /// <summary>
    /// Execute this expression.
    /// </summary>
    public void Execute()
    {
        OnExecute(Children.Select(c => c.Result).ToArray(), mResult);
    }

    /// <summary>
    /// Gets the result.
    /// </summary>
    /// <value>The result.</value>
    public IParameter Result
    {
        get
        {
            Execute();

            return mResult;
        }
    }

    /// <summary>
    /// Log expression to Unity console
    /// </summary>
    public void Log()
    {
        StringBuilder result = new StringBuilder();

        Log(result, 0);

        Alvonor.Core.XLog.Out(result.ToString(), new object[0]);
    }

    /// <summary>
    /// Reads each child's Result, so printing an expression also executes its children. A null
    /// result or value prints as empty.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}({1})", GetType().Name, Children.Select(c => c.Result == null ? string.Empty : c.Result.Value == null ? string.Empty : c.Result.Value.ToString()).Join(","));
    }

    /// <summary>
    /// Parse exporession with specified interpreter
    /// </summary>
    /// <param name="interpreter">Interpreter.</param>
    protected virtual void OnParse(Expression.Interpreter interpreter)
    {
        do
        {
            if(interpreter.IsEmpty())
            {
                continue;
            }

            if(interpreter.IsArrayEnter())
            {
                AddExpression(interpreter, interpreter.CreateArray());

                continue;
            }

            if(interpreter.IsDelimiter())
            {
                continue;
            }

            if(interpreter.IsArrayExit())
            {
                break;
            }

            if(interpreter.IsBoolean())
            {
                AddExpression(interpreter, interpreter.CreateBoolean());

                continue;
            }

            if(interpreter.IsInteger())
            {
                AddExpression(interpreter, interpreter.CreateInteger());

                continue;
            }

            if(interpreter.IsFloat())
            {
                AddExpression(interpreter, interpreter.CreateFloat());

                continue;
            }

            if(interpreter.IsString())
            {
                AddExpression(interpreter, interpreter.CreateString());

                continue;
            }

            if(interpreter.IsParameter())
            {
                AddExpression(interpreter, interpreter.CreateParameter());

                continue;
            }

            if(interpreter.IsCommand())
            {
                AddExpression(interpreter, interpreter.CreateCommand());

                continue;
            }

            if(interpreter.IsOperator())
            {
                continue;
            }

            AddExpression(interpreter, interpreter.CreateString());
        }
        while(interpreter.MoveNext());
    }

    /// <summary>
    /// Execute this expression with the specified input.
    /// </summary>
    /// <param name="input">Input.</param>
    protected virtual void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        if(input.Any())
        {
            result.Value = input.First().Value;
        }
    }

    protected List<ExpressionBase> Children
    {
        get
        {
            return mChildren;
        }
    }

    protected void AddExpression(Expression.Interpreter interpreter)
    {
        // The child is a plain ExpressionBase component on this same GameObject.
        AddExpression(interpreter, gameObject.AddComponent<ExpressionBase>());
    }

    protected void AddExpression(Expression.Interpreter interpreter, ExpressionBase expression)
    {
        ExpressionBase child = expression;

        // Children are added in token order, which is the order OnExecute receives their results.
        Children.Add(child);
        child.Initialize(Owner, this, interpreter);
    }

    protected TemplateBase Owner
    {
        get;
        set;
    }

    protected ExpressionBase Parent
    {
        get;
        set;
    }

    private IParameter Parameter
    {
        get
        {
            return mResult;
        }
    }

    private void Log(StringBuilder result, int level = 0)
    {
        // Indents two spaces per level (level << 1), so a grandchild at level 2 starts with four
        // spaces.
        result.AppendLine(new string(' ', level << 1) + ToString());

        foreach(ExpressionBase opr in Children)
        {
            opr.Log(result, level + 1);
        }
    }

    /// <summary>
    /// Result of the expression.
    /// </summary>
    private IParameter mResult = new ParameterBase("Result");

    private List<ExpressionBase> mChildren = new List<ExpressionBase>();
}
