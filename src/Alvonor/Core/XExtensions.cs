using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alvonor.Core
{
	public static class XExtensions
	{
		/// <summary>
		/// Components of the whole subtree, inactive objects included; materials come from the renderers.
		/// </summary>
		public static IEnumerable<T> GetAllComponents<T>(this Transform root) where T : class
		{
			if (typeof(T) == typeof(Material))
				return root.GetComponentsInChildren<Renderer>(true).Select(r => r.material as T);
			return root.GetComponentsInChildren<T>(true);
		}

		/// <summary>
		/// The sequence reversed when the flag is set, else as it is.
		/// </summary>
		public static IEnumerable<T> Reverse<T>(this IEnumerable<T> source, bool reverse)
		{
			return reverse ? source.Reverse() : source;
		}
	}
}
