/*
 * Helpers that let callers treat a null sequence as an empty one and drop null elements, for
 * reference types and for nullable value types, which are unwrapped to their values.
 */
using System.Collections.Generic;
using System.Linq;

namespace Shared.Source.Util.Extensions
{
	public static class EnumerableExtensions
	{
		/// <summary>
		/// A null sequence gives a new empty list.
		/// </summary>
		public static List<T> ToListOrEmpty<T>(this IEnumerable<T>? source)
		{
			return source?.ToList() ?? new List<T>();
		}

		public static IEnumerable<T> FilterNonNull<T>(this IEnumerable<T?> source) where T : class
		{
			return source.Where(it => it != null).Select(it => it!);
		}

		public static IEnumerable<T> FilterNonNull<T>(this IEnumerable<T?> source) where T : struct
		{
			return source.Where(it => it.HasValue).Select(it => it!.Value);
		}
	}
}
