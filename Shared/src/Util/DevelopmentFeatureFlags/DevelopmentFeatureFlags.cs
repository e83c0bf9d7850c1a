using Shared.Source.Config;

namespace Shared.Source.Util.DevelopmentFeatureFlags
{
	/// <summary>
	/// A flag is on only when the configuration the app started with lists it.
	/// </summary>
	public static class DevelopmentFeatureFlags
	{
		public static bool IsEnabled(FeatureFlag flag)
		{
			return AppConfiguration.EnabledFeatureFlags.Contains(flag);
		}
	}
}
