/*
 * Constant node that reads its value from the current literal when parsed and returns it on every
 * run.
 */
using System.Collections.Generic;

using UnityEngine;

public class ExpressionBaseConstant : ExpressionBase
{
	private IParameter mParameter = new ParameterBase();

	protected override void OnParse(Expression.Interpreter interpreter)
	{
		// The tests run in this order, so a literal that passes more than one is stored by the
		// first. If none matches, the value is left unchanged.
		if (interpreter.IsBoolean()) {
			mParameter.Value = interpreter.AsBoolean();
		} else if (interpreter.IsInteger()) {
			mParameter.Value = interpreter.AsInteger();
		} else if (interpreter.IsFloat()) {
			mParameter.Value = interpreter.AsFloat();
		}
	}

	protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
	{
		result.Value = mParameter.Value;
	}
}
