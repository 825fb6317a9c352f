/*
 * Runs the route template named by the single input, logging an error with the game object's name
 * when none is found. Other input counts are only logged.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using Alvonor.Core;

[Description("#routeRun")]
public class ExpressionCommandRouteRun : ExpressionCommand
{
	TemplateRoute mRoute;
	#region implemented abstract members of ExpressionBase

	protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
	{
		switch(input.Count())
		{
		case 1:
			RouteRun(input.First().ValueAsString);
			break;
		default:
			XLog.OutError(string.Format("ExpressionCommandRouteRun '{0}' has incorrect parameters",name));
			break;
		}
	}
	#endregion

	public void RouteRun (string name)
	{
		if(mRoute == null)
		{
			// The lookup runs only while no route is cached, so after the first successful find,
			// later names reuse that same route.
			mRoute = TemplateRoot.Instance.FindTemplate<TemplateRoute>(name);
		}
		if (mRoute != null)
		{
			mRoute.Run ();
		}
		else
		{
			XLog.OutError(string.Format("ExpressionCommandRouteRun '{0}' can't find TemlateRoute: {1}",gameObject.name,name));
		}
	}
}
