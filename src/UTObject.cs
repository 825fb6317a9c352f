using UnityEngine;

/**
 * Helper to manipulate an object.
 */
public static class UTObject 
{
	/// <summary>
	/// Returns the value of a boxed object as an boolean.
	/// </summary>
	/// <param name="obj">
	/// Boxed object.
	/// </param>
	/// <returns>
	/// Value of the given object as boolean.
	/// </returns>	
	public static bool AsBoolean(this object obj)
	{
		// Null, unparsable text and unrelated types all read as false.
		if (obj == null) return false;
		if (obj is bool) return (bool)obj;
		if (obj is string)
		{
			// Only "true" or "false", ignoring case, count; other text falls through to false.
			if (obj.ToString().AsBoolean().HasValue)
				return obj.ToString().AsBoolean().Value;
		}
		return false;
	}

	/// <summary>
	/// Returns the value of a boxed object as an integer.
	/// </summary>
	/// <param name="obj">
	/// Boxed object.
	/// </param>
	/// <returns>
	/// Value of the given object as integer.
	/// </returns>	
	public static int AsInteger(this object obj)
	{
		if (obj == null) return 0;
		// Only a boxed int matches here; a boxed long or short falls through to 0.
		if (obj is int) return (int)obj;
		if (obj is string)
		{
			if (obj.ToString().AsInteger().HasValue)
				return obj.ToString().AsInteger().Value;
		}
		return 0;	
	}

	/// <summary>
	/// Returns the value of a boxed object as an float.
	/// </summary>
	/// <param name="obj">
	/// Boxed object.
	/// </param>
	/// <returns>
	/// Value of the given object as float.
	/// </returns>	
	public static float AsFloat(this object obj)
	{
		if (obj == null) return (float) 0.0;
		// Only a boxed float matches; a boxed double or int falls through to 0.
		if (obj is float) return (float)obj;
		if (obj is string)
		{
			if (obj.ToString().AsFloat().HasValue)
				return obj.ToString().AsFloat().Value;
		}
		return (float)0.0;	
	}
}
