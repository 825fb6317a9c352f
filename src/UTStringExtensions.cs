using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/**
 * String extension.
 */
public static class UTStringExtensions
{
	/// Text transformer for the en-US culture.
	private static TextInfo mTextInfo = new CultureInfo("en-US", false).TextInfo;

	/// <summary>
	/// Vector2D the specified value.
	/// </summary>
	/// <param name='value'>
	/// Value.
	/// </param>
	public static Vector2 AsVector2D(this string value)
	{		
		Vector2 vec2 = new Vector2();
		if (!String.IsNullOrEmpty(value))
		{
		    // Braces and commas are all separators, so "{1,2}" and "1,2" both give x 1 and y 2.
		    string[] temp = value.Split(new char[] { '{', '}', ',' }, StringSplitOptions.RemoveEmptyEntries);
		    vec2.x = (float)Convert.ToDouble(temp[0], CultureInfo.InvariantCulture);
		    vec2.y = (float)Convert.ToDouble(temp[1], CultureInfo.InvariantCulture);
		}
        return vec2;
    }
	
	/// <summary>
	/// Vector3D the specified value.
	/// </summary>
	/// <param name='value'>
	/// Value.
	/// </param>
	public static Vector3 AsVector3D(this string value)
	{		
		Vector3 vec3 = new Vector3();
		if (!String.IsNullOrEmpty(value))
		{
		    string[] temp = value.Split(new char[] {'{', '}', ','}, StringSplitOptions.RemoveEmptyEntries);
		    // Fewer than three parts throw an index error; example: "{1,2,3}" gives 1, 2, 3.
		    vec3.x =  (float)Convert.ToDouble(temp[0], CultureInfo.InvariantCulture);
		    vec3.y =  (float)Convert.ToDouble(temp[1], CultureInfo.InvariantCulture);
		    vec3.z =  (float)Convert.ToDouble(temp[2], CultureInfo.InvariantCulture);
		}
		return vec3;
	}
	
    /// <summary>
	/// Determines whether the specified string is String.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the specified string is String; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='str'>
	/// If set to <c>true</c> string.
	/// </param>
	public static bool IsString(this string str)
	{
		return true;
	}
	
    /// <summary>
	/// Determines whether the specified string is integer.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the specified string is integer; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='str'>
	/// If set to <c>true</c> string.
	/// </param>
	public static bool IsInteger(this string str)
	{
		int iter= 0;
		// Only digits count, so "-5" is false and the empty string is true.
		foreach (char c in str)
			if (Char.IsDigit(c)) iter++;
		return iter == str.Length;
	}
	
    /// <summary>
	/// Determines whether the specified string is float.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the specified string is float; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='str'>
	/// If set to <c>true</c> string.
	/// </param>
	public static bool IsFloat(this string str)
	{
		int iter= 0;
		int iter2 = 0;
		foreach (char c in str)
		{
			if (Char.IsDigit(c)) 
				iter++;
			if (c == '.' || c == ',') 
				iter2++;
		}
		// At most one '.' or ',' is allowed besides digits; example: "3.5" is true, "3.5.1" is
		// false.
		return iter == str.Length || (iter == str.Length - 1 && iter2 == 1);
	}
	
    /// <summary>
	/// Determines whether the specified string is boolean.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the specified string is boolean; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='str'>
	/// If set to <c>true</c> string.
	/// </param>
	public static bool IsBoolean(this string str)
	{
		// Same matching as AsBoolean, but only tells whether the text is one of the two words.
		if (str.Equals("true", StringComparison.InvariantCultureIgnoreCase)) return true;
		if (str.Equals("false", StringComparison.InvariantCultureIgnoreCase)) return true;
		return false;
	}

	/// <summary>
	/// Converts the specified string as integer.
	/// </summary>
	/// <param name="str">
	/// Number as string.
	/// </param>
	/// <returns>
	/// Number as integer.
	/// </returns>	
	public static int? AsInteger(this string str)
	{
		int result;
		if (int.TryParse(str, out result))
		{
			return result;
		}
		return null;	
	}

	/// <summary>
	/// Converts the specified string as floating point number.
	/// </summary>
	/// <param name="str">
	/// Number as string.
	/// </param>
	/// <returns>
	/// Number as float.
	/// </returns>	
	public static float? AsFloat(this string str)
	{
		float result;
		// The text's decimal separator is a dot whatever the device's culture.
		if (float.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		return null;	
	}
	
	/// <summary>
	/// Converts the specified string as a boolean value.
	/// </summary>
	/// <param name="str">
	/// String to be converted.
	/// </param>
	/// <returns>
	/// Boolean value of the string.
	/// </returns>	
	public static bool? AsBoolean(this string str)
	{
		// A null string throws here, since Equals is called on it.
		if (str.Equals("true", StringComparison.InvariantCultureIgnoreCase)) return true;
		if (str.Equals("false", StringComparison.InvariantCultureIgnoreCase)) return false;
		return null;
	}	
	
	/// <summary>
	/// Convert the specified string to a title.
	/// </summary>
	/// <param name="str">
	/// String to be converted
	/// </param>
	/// <returns>
	/// String converted.
	/// </returns>
	public static string ToTitle(this string str) 
	{
		// The en-US rules are fixed so results do not change with the device culture; words
		// already in capitals are left as they are.
		return mTextInfo.ToTitleCase(str);
	}

	/// <summary>
	/// Combine the specified collection of strings with the separator.
	/// </summary>
	/// <param name="values">
	/// Collection of strings to combine
	/// </param>
	/// <param name="separator">
	/// Separator
	/// </param>
	/// <returns>
	/// String representation of the collection.
	/// </returns>
	public static string Join(this IEnumerable<string> values, string separator) 
	{
       return string.Join(separator, values.ToArray());
    }
	
	/// <summary>
	/// Check if a substring is present.
	/// </summary>
	/// <param name='source'>
	/// Source.
	/// </param>
	/// <param name='toCheck'>
	/// To check.
	/// </param>
	/// <param name='comp'>
	/// Comp.
	/// </param>
	public static bool Contains(this string source, string toCheck, StringComparison comp) 
	{
		return source.IndexOf(toCheck, comp) >= 0;
	}
	
	/// <summary>
	/// Check if there is one substring present.
	/// </summary>
	/// <param name='source'>
	/// Source.
	/// </param>
	/// <param name='toCheck'>
	/// To check.
	/// </param>
	public static bool Contains(this string source, params string[] toCheck) 
	{
		// Each part uses the ordinal Contains; true as soon as any part is found.
		return toCheck.Where(s => source.Contains(s)).Any();
	}
	
	/// <summary>
	/// Separates the specified separators.
	/// </summary>
	/// <param name='str'>
	/// String.
	/// </param>
	/// <param name='separators'>
	/// Separators.
	/// </param>
	public static string[] Separate(this string str, params string[] separators)
	{
		List<string> result = new List<string>();
		
		int last = 0;
		for (int i = 0; i < str.Length; i++)
		{
			for (int j = 0; j < separators.Length; j++)
			{
				// Separators are tried in the given order, and the separators themselves are kept
				// in the result; example: "a+b" with "+" gives "a", "+", "b".
				if (SubStringContains(str, i, separators[j])) 
				{
					if (last < i)
					{
                        result.Add(str.Substring(last, i - last));
					}

					result.Add(separators[j]);
					// i moves to the separator's last character, so the loop's i++ checks the
					// character right after it.
					i = i + separators[j].Length - 1;
					last = i + 1;
					break;
				}
			}
		}
		
		// Text after the last separator is added as the final part.
		if (last < str.Length)
		    result.Add(str.Substring(last, str.Length - last));
		
		return result.ToArray();
	}
	
	static bool SubStringContains(string str, int start, string equalTo)
	{
		if (start < 0) return false;
		if (start >= str.Length) return false;
		// Stops a separator that would run past the end of the string from being matched.
		if ((start + equalTo.Length) > str.Length) return false;
		for (int i = 0; i < equalTo.Length; i++)
		{
			if (str[i + start] != equalTo[i]) return false;
		}
		return true;
	}
}
