using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Alvonor.Core;

/// <summary>
/// Reflection.
/// </summary>
public static class Reflection
{
	#region Static structures
	private static Dictionary<string, Type> mTypes=new Dictionary<string, Type>();
	private static Dictionary<string, Type> mTemplateTypes=new Dictionary<string, Type>();
	#endregion Static structures

	#region Static methods
	/// <summary>
	/// Gets the type.
	/// </summary>
	/// <returns>The type.</returns>
	/// <param name="name">Name.</param>
	public static Type GetType(string name)
	{
		// The type tables are filled lazily on first lookup; both lookups test mTypes, which is
		// filled together with mTemplateTypes.
		if (!mTypes.Any())
		{
			ExtractAllTypes();
		}

		Type type=null;

		// Lookups ignore case because all keys are stored lower-cased; a null name throws here.
		if (mTypes.TryGetValue(name.ToLower(), out type))
		{
			return type;
		}
		
		return null;
	}

	/// <summary>
	/// Gets the type of the template.
	/// </summary>
	/// <returns>The template type.</returns>
	/// <param name="name">Name.</param>
	public static Type GetTemplateType(string name)
	{
		if (!mTypes.Any())
		{
			ExtractAllTypes();
		}

		Type type=null;
		
		if (mTemplateTypes.TryGetValue(name.ToLower(), out type))
		{
			return type;
		}
		
		return null;
	}

	/// <summary>
	/// Extracts all types.
	/// </summary>
	private static void ExtractAllTypes()
	{
		// assume that templates are inside this assembly
		var types=typeof(TemplateBase).Assembly.GetTypes();

		// Only types in the assembly of TemplateBase are found; on a name clash the type seen last
		// wins.
		foreach (var type in types)
		{
			var typeLower=type.Name.ToLower();

			// Any type whose name contains "template" in any case is listed as a template, for
			// example both TemplateAnalytics and TemplateBase.
			if (typeLower.Contains("template"))
			{
				mTemplateTypes[typeLower]=type;
			}

			mTypes[typeLower]=type;
		}

		XLog.Out("Template types count: {0}", mTypes.Keys.Count);
	}
	#endregion Static methods
}
