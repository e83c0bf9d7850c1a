using System;

namespace Shared.Source.Util.Extensions
{
	public static class ValueExtensions
	{
		/// <summary>
		/// Runs action with the value only when there is one.
		/// </summary>
		public static void Let<T>(this T? value, Action<T> action) where T : class
		{
			if (value != null)
				action(value);
		}

		public static void Let<T>(this T? value, Action<T> action) where T : struct
		{
			if (value.HasValue)
				action(value.Value);
		}

		/// <summary>
		/// Clamps value to the range min through max.
		/// </summary>
		public static float Limit(this float value, float min, float max)
		{
			return Math.Min(Math.Max(value, min), max);
		}
	}
}
