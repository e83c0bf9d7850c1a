using System;
using System.Reactive.Linq;
using Shared.Resources.Localization;
using Shared.Source.Config;
using Shared.Source.Platform;

namespace Shared.Source.Util
{
	/// <summary>
	/// Forces an update when the installed version is older than the configured minimum.
	/// </summary>
	public class AppUpdater : IAppUpdater
	{
		private const string MinimumAppVersionKey = "MinimumAppVersion";

		public static string AlertMessage => LocalizedStrings.ForceUpdate_Alert_Message;
		public static string AlertButtonTitle => LocalizedStrings.ForceUpdate_Alert_Button;

		private readonly IVersionProvider _versionProvider;
		private readonly IAppConfiguration _config;

		public AppUpdater(IVersionProvider versionProvider, IAppConfiguration config)
		{
			_versionProvider = versionProvider;
			_config = config;
		}

		/// <summary>
		/// Versions are compared as numbers ("1.10" is newer than "1.9"). Without a configured
		/// minimum, or with a version that does not parse, no update is forced.
		/// </summary>
		public IObservable<bool> ShouldUpdate()
		{
			return Observable.Defer(() =>
			{
				var shouldUpdate = Version.TryParse(_versionProvider.GetAppVersion(), out var appVersion)
					&& Version.TryParse(_config[MinimumAppVersionKey], out var minimumVersion)
					&& appVersion < minimumVersion;
				return Observable.Return(shouldUpdate);
			});
		}
	}
}
