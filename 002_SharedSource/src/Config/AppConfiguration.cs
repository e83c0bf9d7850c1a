using System.Collections.Generic;
using Shared.Source.Util.DevelopmentFeatureFlags;

namespace Shared.Source.Config
{
	public class AppConfiguration
	{
		/// <summary>
		/// Set once at start from the settings the app ships with.
		/// </summary>
		public static Configuration? CurrentConfiguration { get; set; }

		/// <summary>
		/// The feature flags that are on, set at start from the same settings; every other flag is
		/// off.
		/// </summary>
		public static List<FeatureFlag> EnabledFeatureFlags { get; set; } = new List<FeatureFlag>();
	}
}
