namespace Shared.Source.Analytics
{
	/// <summary>
	/// Fires analytics events and sets user properties. The name/value/type overloads are short
	/// forms of passing one EventParameter per triple.
	/// </summary>
	public interface IAnalyticsController
	{
		void FireEvent(AnalyticsEvent analyticsEvent, params EventParameter[] eventParameters);

		void FireEvent(AnalyticsEvent analyticsEvent,
			EventParameter.Name name, EventParameter.Value value, EventParameter.Type type);

		void FireEvent(AnalyticsEvent analyticsEvent,
			EventParameter.Name name1, EventParameter.Value value1, EventParameter.Type type1,
			EventParameter.Name name2, int value2, EventParameter.Type type2);

		void FireEvent(AnalyticsEvent analyticsEvent,
			EventParameter.Name name1, EventParameter.Value value1, EventParameter.Type type1,
			EventParameter.Name name2, EventParameter.Value value2, EventParameter.Type type2,
			EventParameter.Name name3, int value3, EventParameter.Type type3);

		void SetUserProperty(UserProperty.Name name, UserProperty.Value value);
		void SetUserProperty(UserProperty.Name name, string value);
	}
}
