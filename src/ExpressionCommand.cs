/*
 * Base parser for '#' commands. It skips the marker and an opening array, and returns early on a
 * delimiter so a command can take no arguments; otherwise the base parser reads the arguments.
 */
using static Expression;

public class ExpressionCommand : ExpressionBase
{
	#region implemented abstract members of ExpressionBase

	protected override void OnParse (Interpreter interpreter)
	{
		interpreter.MoveNext(); // Skip label identifier '#'
		if(interpreter.IsArrayEnter())
		{
			interpreter.MoveNext();
		}
		if(interpreter.IsDelimiter())
		{
			return;
		}
		base.OnParse (interpreter);
	}

	#endregion
}
