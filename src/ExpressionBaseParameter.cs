/*
 * Node bound at parse time to the first parameter named by the current literal. Each run reads
 * that parameter's value at that moment, so later changes show through.
 */
using System.Collections.Generic;

using UnityEngine;

public class ExpressionBaseParameter : ExpressionBase
{
	private IParameter mParameter;

	protected override void OnParse(Expression.Interpreter interpreter)
	{
		mParameter = interpreter.AsParameter();
	}

	protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
	{
		result.Value = mParameter.Value;
	}

	public override string ToString()
	{
		return string.Format("{0}({1})", GetType().Name, mParameter.Value ?? string.Empty);
	}

}
