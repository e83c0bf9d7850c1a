using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Shared.Source.Util.DevelopmentFeatureFlags;

namespace Shared.Source.Config
{
	/// <summary>
	/// The settings the app ships with (settings.json, embedded in this library), read by key.
	/// </summary>
	public class AppConfiguration : IAppConfiguration
	{
		private const string SettingsResourceName = "Shared.Source.Config.settings.json";

		/// <summary>
		/// Set once at start from the settings the app ships with.
		/// </summary>
		public static Configuration? CurrentConfiguration { get; private set; }

		/// <summary>
		/// The feature flags that are on, set at start from the same settings; every other flag is
		/// off.
		/// </summary>
		public static List<FeatureFlag> EnabledFeatureFlags { get; private set; } = new List<FeatureFlag>();

		private readonly Dictionary<string, string> _settings;

		/// <summary>
		/// Loads the settings and sets CurrentConfiguration and EnabledFeatureFlags from them.
		/// </summary>
		public AppConfiguration()
		{
			JObject settings;
			using (var stream = typeof(AppConfiguration).Assembly.GetManifestResourceStream(SettingsResourceName))
			using (var reader = new StreamReader(stream))
			{
				settings = JObject.Parse(reader.ReadToEnd());
			}
			CurrentConfiguration = settings["Configuration"].ToObject<Configuration>();
			EnabledFeatureFlags = settings["EnabledFeatureFlags"].ToObject<List<FeatureFlag>>();
			_settings = settings.Properties()
				.Where(it => it.Value.Type == JTokenType.String)
				.ToDictionary(it => it.Name, it => (string)it.Value);
		}

		/// <summary>
		/// A key the settings lack reads as null; setting a key overrides it for this run.
		/// </summary>
		public string this[string key]
		{
			get => _settings.TryGetValue(key, out var value) ? value : null;
			set => _settings[key] = value;
		}
	}
}
