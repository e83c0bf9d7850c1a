using System;
using System.ComponentModel;
using System.Reflection;
using Shared.Source.Biometrics;

namespace Shared.Source.Util.Extensions
{
	public static class EnumExtensions
	{
		/// <summary>
		/// The text of the member's Description attribute, or the member name when it has none.
		/// </summary>
		public static string GetDescription(this Enum value)
		{
			var name = value.ToString();
			var field = value.GetType().GetField(name);
			return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? name;
		}

		/// <summary>
		/// Maps a value to the member of TEnum with the same name, ignoring case (so Pretax maps to
		/// PreTax); null, or a name TEnum lacks, gives null.
		/// </summary>
		public static TEnum? MapEnum<TEnum>(this Enum? value) where TEnum : struct, Enum
		{
			if (value == null)
				return null;
			return Enum.TryParse<TEnum>(value.ToString(), true, out var result) && Enum.IsDefined(typeof(TEnum), result)
				? result
				: (TEnum?)null;
		}

		/// <summary>
		/// Like MapEnum, but a value that cannot be mapped gives default(TEnum), the first member.
		/// </summary>
		public static TEnum MapNonNullableEnum<TEnum>(this Enum? value) where TEnum : struct, Enum
		{
			return value.MapEnum<TEnum>() ?? default;
		}

		/// <summary>
		/// Enrollment can be offered when the device has biometric hardware and the user has not
		/// enabled biometrics yet.
		/// </summary>
		public static bool UserCanSetUp(this BiometricsFlags flags)
		{
			return flags.HasFlag(BiometricsFlags.HardwareAvailable) && !flags.HasFlag(BiometricsFlags.UserEnabled);
		}
	}
}
