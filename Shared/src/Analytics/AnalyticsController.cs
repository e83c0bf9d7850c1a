/*
 * Turns typed analytics calls into string-keyed platform calls. Every FireEvent overload ends in
 * the params form, which gathers each EventParameter into one dictionary and logs it under the
 * event's description. The enum form of SetUserProperty ends in the string form. The controller
 * keeps no state beyond the platform service it was given.
 */
using System.Collections.Generic;
using Shared.Source.Util.Extensions;

namespace Shared.Source.Analytics
{
	/// <summary>
	/// Turns events and user properties into their reported names and hands them to the platform;
	/// parameters are keyed by their Name description.
	/// </summary>
	public class AnalyticsController : IAnalyticsController
	{
		private readonly IPlatformAnalytics _platformAnalytics;

		public AnalyticsController(IPlatformAnalytics platformAnalytics)
		{
			_platformAnalytics = platformAnalytics;
		}

		public void FireEvent(AnalyticsEvent analyticsEvent, params EventParameter[] eventParameters)
		{
			// Each event gets a new dictionary, and an event with no parameters still logs an
			// empty one.
			var parameters = new Dictionary<string, object>();
			foreach (var eventParameter in eventParameters)
			{
				// Each parameter writes its own entries, in the order they were passed.
				eventParameter.AddToDictionary(parameters);
			}

			_platformAnalytics.LogEvent(analyticsEvent.GetDescription(), parameters);
		}

		public void FireEvent(AnalyticsEvent analyticsEvent,
			EventParameter.Name name, EventParameter.Value value, EventParameter.Type type)
		{
			FireEvent(analyticsEvent, new EventParameter(name, value, type));
		}

		/// <summary>
		/// The last triple takes a plain int value, where the earlier triples take an
		/// EventParameter.Value.
		/// </summary>
		public void FireEvent(AnalyticsEvent analyticsEvent,
			EventParameter.Name name1, EventParameter.Value value1, EventParameter.Type type1,
			EventParameter.Name name2, int value2, EventParameter.Type type2)
		{
			FireEvent(analyticsEvent, new EventParameter(name1, value1, type1), new EventParameter(name2, value2, type2));
		}

		public void FireEvent(AnalyticsEvent analyticsEvent,
			EventParameter.Name name1, EventParameter.Value value1, EventParameter.Type type1,
			EventParameter.Name name2, EventParameter.Value value2, EventParameter.Type type2,
			EventParameter.Name name3, int value3, EventParameter.Type type3)
		{
			FireEvent(analyticsEvent, new EventParameter(name1, value1, type1), new EventParameter(name2, value2, type2),
				new EventParameter(name3, value3, type3));
		}

		public void SetUserProperty(UserProperty.Name name, UserProperty.Value value)
		{
			// The enum value is sent as its description text.
			SetUserProperty(name, value.GetDescription());
		}

		public void SetUserProperty(UserProperty.Name name, string value)
		{
			_platformAnalytics.SetUserProperty(name.GetDescription(), value);
		}
	}
}
