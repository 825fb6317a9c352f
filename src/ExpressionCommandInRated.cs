/*
 * Marks the rate template found through the owner as rated, ignoring any inputs. Nothing happens
 * when the owner has no such template.
 */
using System.ComponentModel;
using System.Collections.Generic;
using static Expression;
using UnityEngine;

[Description("#rated")]
public class ExpressionCommandInRated : ExpressionCommand
{
	#region implemented abstract members of ExpressionBase

	protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
	{
		TemplateRate inRatedTemplate = Owner.FindTemplate<TemplateRate>();
		if (inRatedTemplate != null)
		{
			inRatedTemplate.IsRated = true;
		}
	}

	#endregion
}
