/*
 * Script command that takes a route template name and an attribute string and passes the attribute
 * to that route's Set method. A wrong argument count or a route it cannot find is logged as an
 * error.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Expression command route set.
/// </summary>
public class ExpressionCommandRouteSet : ExpressionCommand
{
	TemplateRoute mRoute;

	protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
	{
		var countInput = input.Count ();
		if (countInput != 2) {
			Alvonor.Core.XLog.OutError (string.Format ("ExpressionCommandRouteSet '{0}' has incorrect parameters", name));
			return;
		}

		RouteSet (input.ElementAt (0).ValueAsString, input.ElementAt (1).ValueAsString);
	}

	/// <summary>
	/// Route set selector.
	/// </summary>
	public void RouteSet (string name, string attribute)
	{
		// The route is looked up only while nothing is cached, so later calls reuse the first
		// route found, whatever name they pass.
		if (mRoute == null) {
			mRoute = TemplateRoot.Instance.FindTemplate<TemplateRoute> (name);
		}

		if (mRoute != null) {
			mRoute.Set (attribute);
		} else {
			Alvonor.Core.XLog.OutError (string.Format ("ExpressionCommandRouteSet '{0}' can't find TemlateRoute: {1}", gameObject.name, name));
		}
	}
}
