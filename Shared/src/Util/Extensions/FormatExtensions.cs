using System;
using System.Globalization;
using Shared.Resources.Localization;

namespace Shared.Source.Util.Extensions
{
	/// <summary>
	/// Display text for amounts, percentages and dates; numbers use "," for thousands and "." for
	/// decimals.
	/// </summary>
	public static class FormatExtensions
	{
		private const string DollarSign = "$";
		private const string NotAvailableShort = "N/A";

		private static readonly Lazy<TimeZoneInfo> EasternTime = new Lazy<TimeZoneInfo>(() => TimeZoneInfo.FindSystemTimeZoneById("America/New_York"));

		/// <summary>
		/// For a fraction of a whole: 0.2534 gives "25.34%".
		/// </summary>
		public static string ToPercentValueString(this decimal fraction)
		{
			return (fraction * 100).ToString("0.00", CultureInfo.InvariantCulture) + "%";
		}

		/// <summary>
		/// A null fraction gives an empty string.
		/// </summary>
		public static string ToPercentValueString(this decimal? fraction)
		{
			return fraction?.ToPercentValueString() ?? string.Empty;
		}

		/// <summary>
		/// 1234.5 gives "$1,234.50"; symbol replaces the leading "$" ("" leaves it out).
		/// </summary>
		public static string ToDollarValueString(this decimal value, int decimals = 2, string symbol = DollarSign)
		{
			return symbol + value.ToString("N" + decimals, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The date as MM/dd/yyyy; a UTC time is first moved to US Eastern time, any other time
		/// is taken as already being Eastern.
		/// </summary>
		public static string ToEstString(this DateTime date)
		{
			var eastern = date.Kind == DateTimeKind.Utc ? TimeZoneInfo.ConvertTimeFromUtc(date, EasternTime.Value) : date;
			return eastern.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A null date gives an empty string.
		/// </summary>
		public static string ToEstString(this DateTime? date)
		{
			return date?.ToEstString() ?? string.Empty;
		}

		/// <summary>
		/// For a value already in percent points: 7.5 with 2 decimals gives "7.50%"; null gives
		/// "N/A".
		/// </summary>
		public static StyleableString GetStyleablePercentOrNA(this decimal? percent, int decimals)
		{
			return new StyleableString(percent.HasValue ? FormatPercent(percent.Value, decimals) : NotAvailableShort);
		}

		/// <summary>
		/// As GetStyleablePercentOrNA, but null gives the spelled-out LocalizedStrings.NotAvailable,
		/// for accessibility labels.
		/// </summary>
		public static StyleableString GetStyleablePercentOrNotAvailable(this decimal? percent, int decimals)
		{
			return new StyleableString(percent.HasValue ? FormatPercent(percent.Value, decimals) : LocalizedStrings.NotAvailable);
		}

		public static StyleableString ToStyleableString(this string value)
		{
			return new StyleableString(value);
		}

		/// <summary>
		/// For an amount formatted without its symbol (ToDollarValueString(2, "")): puts the "$"
		/// in front.
		/// </summary>
		public static StyleableString ToDollarStyleableString(this string value)
		{
			return new StyleableString(DollarSign + value);
		}

		private static string FormatPercent(decimal percent, int decimals)
		{
			return percent.ToString("F" + decimals, CultureInfo.InvariantCulture) + "%";
		}
	}
}
