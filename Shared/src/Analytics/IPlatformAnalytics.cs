using System.Collections.Generic;

namespace Shared.Source.Analytics
{
	/// <summary>
	/// The platform's analytics service, handed events and user properties already turned into
	/// their reported names.
	/// </summary>
	public interface IPlatformAnalytics
	{
		void LogEvent(string eventName, IDictionary<string, object> parameters);
		void SetUserProperty(string name, string value);
	}
}
