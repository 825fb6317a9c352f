using System;
using System.Collections.Generic;
using System.Linq;
using Alvonor.Core;

/// <summary>
/// Represent combination of routes, that holds the row of directions, by which application should move.
/// Complicated constructions of routes are able to provide by producing the trees of routes and trees of templates.
/// As a route selector we should use identifyer "run" table.
/// Run route provides prodution of main path of routes
/// </summary>
public class TemplateRoute : TemplateBase
{
    #region private class
    /// <summary>
    /// Represent single route (link to certain action)
    /// </summary>
    private class Route
    {
        /// <summary>
        /// Route name of omitted attribute name
        /// </summary>
        public string Name;

        ///<summary>
        /// Route value in string representation
        ///</summary>
        public string Data;

        /// <summary>
        /// Evaluated value
        /// </summary>
        public IExpression Expression;
    }
    #endregion

    #region private fields
    /// <summary>
    /// Storage for save cuttent route value in
    /// </summary>
    private TemplateUtStorage mStorage;
	
	/// <summary>
	/// Dictionary of routes
	/// </summary>
	private Dictionary <string,Route> mRoutes = new Dictionary <string,Route> ();

	/// <summary>
	/// Current route
	/// </summary>
	private Route mCurrent;
    #endregion

    #region base
    /// <summary>
    /// Every attribute except "name" and "storage" becomes a route whose value is an expression;
    /// the first remaining attribute is the default route.
    /// </summary>
    public override void OnSetup(UTXmlParser.Tag tag)
    {
        XLog.Out("IT IS START OF TemplateRoute __________");
        var storageLink = Tag.FindAttribute("storage");
        if (storageLink != null)
        {
            mStorage = TemplateRoot.Instance.FindTemplate<TemplateUtStorage>(storageLink.Value);
            if (mStorage == null) XLog.OutError("TemplateRoute - please specify correct parameter: storage");
        }
        else
        {
            XLog.OutError("TemplateRoute - parameter reqired: storage");
        }

        var routes = ExtractRoutes(tag);
        // Removal must come before the dictionary is built, otherwise these configuration
        // attributes would become selectable routes.
        routes.RemoveAll(r => r.Name == "name");
        routes.RemoveAll(r => r.Name == "storage");
        GenerateExpressions(routes);
        // Dictionary.Add throws on a repeated route name, so route names must be unique within one
        // tag.
        mRoutes = GenerateDictionary(routes);
        SetCurrent(routes, mRoutes);
    }

    /// <summary>
    /// The chosen route name is stored so that SetCurrent restores it on the next launch; an
    /// unknown name logs an error and clears the current route, because TryGetValue writes null on
    /// a miss.
    /// </summary>
    public void Set(string name)
	{
		if (mRoutes.TryGetValue (name, out mCurrent)) 
		{
            mStorage.SetValue(StorageName, name);
		} 
		else 
		{
			XLog.OutError ("TemplateRoute.Set - route is not available: {0}",name);
		}
    }

    public void Run()
    {
        if(mCurrent != null)
        {
            mCurrent.Expression.Execute();
        }
        else
        {
            XLog.OutError("TemplateRoute.Run - current route not available: {0}", name);
        }
    }
    #endregion

    #region private functions

    private Route Current 
	{
		get { return mCurrent; }
	}

    /// <summary>
    /// The key is "Route." plus the GameObject name, for example "Route.Main", so two route
    /// templates on objects with the same name share one saved value.
    /// </summary>
    private string StorageName
    {
        get
        {
            return String.Join(".", new string[] { "Route", gameObject.name });
        }
    }

    /// <summary>
    /// Extracts list of routes from the specified tag
    /// </summary>
    /// <param name="tag">Root tag; is always a 'Route'</param>
    /// <returns>Extracted list</returns>
    private List<Route> ExtractRoutes(UTXmlParser.Tag tag)
    {
        var routesRaw = new List<Route>();

		foreach (var attribute in tag.Attributes) 
		{
            routesRaw.Add(new Route { Name = attribute.Name, Data = attribute.Value });
		}

        return routesRaw;
    }

    /// <summary>
    /// Evaluates string representation of route into expression
    /// </summary>
    /// <param name="routes">List of routes with string representation</param>
    /// <returns>Route with evaluated value</returns>
    private List<Route> GenerateExpressions(List<Route> routes)
    {
        foreach (var route in routes)
        {
            route.Expression = Expression.Create(this, route.Data);
        }
        return routes;
    }

    /// <summary>
    /// Produces a dictionary of route names in to the routes themselves
    /// </summary>
    /// <param name="routes">List of routes</param>
    /// <returns>Dictionary</returns>
    private Dictionary<string, Route> GenerateDictionary(List<Route> routes)
    {
        var result = new Dictionary<string, Route>();
        foreach (var route in routes)
        {
			result.Add(route.Name, route);
        }
        return result;
    }

    /// <summary>
    /// Looks up saved route and makes it current
    /// </summary>
    /// <param name="routes">List of currently available routes</param>
    /// <param name="routesDictionary">Fast access dictionary</param>
    private void SetCurrent(List<Route> routes, Dictionary<string, Route> routesDictionary)
    {
        if (mStorage.HasKey(StorageName))
        {
            var current = (string)mStorage.GetValue(StorageName);
            // A saved name that no longer matches a configured route leaves no current route, so
            // Run only logs an error.
            if (!routesDictionary.TryGetValue(current, out mCurrent))
            {
                XLog.OutError("TemplateRoute.SetCurrent - not possible to set current route;");
            }
        }
        else
        {
            // First throws when no route attributes remain, so at least one route must be
            // configured.
            mCurrent = routes.First();
        }
    }
    #endregion
}
