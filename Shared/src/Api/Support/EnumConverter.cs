using System;
using System.Linq;
using Newtonsoft.Json;

namespace Shared.Source.Api.Support
{
	/// <summary>
	/// Reads an enum from the API's name for it: case and underscores are ignored, so
	/// CAPITAL_PRESERVATION reads as Capitalpreservation. A missing or unknown name reads as the
	/// member named by the constructor argument; without one it reads as null for a nullable
	/// target and as the default member otherwise. Writes the member name.
	/// </summary>
	public class EnumConverter : JsonConverter
	{
		private readonly string? _fallbackName;

		public EnumConverter()
		{
		}

		public EnumConverter(string fallbackName)
		{
			_fallbackName = fallbackName;
		}

		public override bool CanConvert(Type objectType)
		{
			return (Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum;
		}

		public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
		{
			var nullableOf = Nullable.GetUnderlyingType(objectType);
			var enumType = nullableOf ?? objectType;
			if (reader.TokenType == JsonToken.Null && nullableOf != null)
			{
				return null;
			}

			var name = FindMemberName(enumType, reader.Value?.ToString()) ?? FindMemberName(enumType, _fallbackName);
			if (name != null)
			{
				return Enum.Parse(enumType, name);
			}
			return nullableOf != null ? null : Activator.CreateInstance(enumType);
		}

		public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
		{
			writer.WriteValue(value?.ToString());
		}

		private static string? FindMemberName(Type enumType, string? name)
		{
			var key = name?.Replace("_", "");
			return key == null
				? null
				: Enum.GetNames(enumType).FirstOrDefault(it => string.Equals(it, key, StringComparison.OrdinalIgnoreCase));
		}
	}
}
