/*
 * Accumulates analytics counters and string values in one dictionary until Reset clears it.
 * Increment creates a counter at 1 and then bumps the stored parameter's value in place; the Get
 * methods read a counter back as a new EventParameter.
 */
using System.Collections.Generic;
using Shared.Source.Util.Extensions;

namespace Shared.Source.Analytics
{
	public class EventTracker
	{
		public readonly Dictionary<string, EventParameter> eventParameters = new Dictionary<string, EventParameter>();

		/// <summary>
		/// Returns null for a key never added; otherwise returns the current count under eventName
		/// with the default Value type. The stored value must be an int, so a key filled by
		/// AddValue makes the cast throw InvalidCastException.
		/// </summary>
		public EventParameter GetEventCountParameter(string eventKey, EventParameter.Name eventName)
		{
			if (!eventParameters.ContainsKey(eventKey))
			{
				return null;
			}

			return new EventParameter(eventName, (int)eventParameters[eventKey]._value);
		}

		/// <summary>
		/// Only the argument's name is used, both for the lookup and to label the result.
		/// </summary>
		public EventParameter GetEventParameter(EventParameter parameter)
		{
			if (!eventParameters.ContainsKey(parameter._name.GetDescription()))
			{
				return null;
			}

			return new EventParameter(parameter._name, (int)eventParameters[parameter._name.GetDescription()]._value);
		}

		public void Reset()
		{
			eventParameters.Clear();
		}

		public void Increment(EventParameter.Name name)
		{
			if (!eventParameters.ContainsKey(name.GetDescription()))
			{
				eventParameters.Add(name.GetDescription(), new EventParameter(name, 1, EventParameter.Type.Count));
			}
			else
			{
				// Example: three calls for LoginAttempts store 1, then 2, then 3 under
				// "login_attempts".
				eventParameters[name.GetDescription()]._value = (int)eventParameters[name.GetDescription()]._value + 1;
			}
		}

		/// <summary>
		/// A caller-chosen key lets several separate counters share one reported name.
		/// </summary>
		public void Increment(string name, EventParameter.Name eventName)
		{
			if (!eventParameters.ContainsKey(name))
			{
				eventParameters.Add(name, new EventParameter(eventName, 1, EventParameter.Type.Count));
			}
			else
			{
				eventParameters[name]._value = (int)eventParameters[name]._value + 1;
			}
		}

		/// <summary>
		/// Overwrites any earlier entry under the same name, including a counter's int.
		/// </summary>
		public void AddValue(EventParameter.Name name, string value)
		{
			if (!eventParameters.ContainsKey(name.GetDescription()))
			{
				eventParameters.Add(name.GetDescription(), new EventParameter(name, value));
			}
			else
			{
				eventParameters[name.GetDescription()]._value = value;
			}
		}
	}
}
