/*
 * Array node that skips an opening bracket literal before the base parse. When run, it passes on
 * the first input's value, or null if there are no inputs.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Linq;

public class ExpressionBaseArray : ExpressionBase
{
	protected override void OnParse(Expression.Interpreter interpreter)
	{
		if (interpreter.IsArrayEnter()) {
			interpreter.MoveNext();
		}

		base.OnParse(interpreter);
	}

	protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
	{
		if (input.Any()) {
			result.Value = input.First().Value;
		}
		else {
			result.Value = null;
		}
	}
}
