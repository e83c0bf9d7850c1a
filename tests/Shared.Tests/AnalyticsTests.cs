/*
 * Tests the analytics layer in three classes. AnalyticsControllerTests sends events and user
 * properties to a recording platform and checks the names and parameter dictionaries built from
 * enum descriptions. AnalyticsUtilTests checks how a savings-rate plan, exceptions and
 * savings-rate changes map to user properties or event parameters. EventTrackerTests checks
 * per-key counts, replaced values and reset on an EventTracker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Source.Analytics;
using Shared.Source.Api.Auth;
using Shared.Source.Api.Support;
using Shared.Source.Api.Veldania;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.Util.Extensions;
using Xunit;
using Api = Shared.Source.GraphQL.ResponseModels.SavingsRateResponse;
using TaxType = Shared.Source.GraphQL.AppModels.SavingsRateModel.DeferralTaxType;
using P = Shared.Source.Analytics.EventParameter;

namespace Shared.Tests
{
	public class AnalyticsControllerTests
	{
		/// <summary>
		/// Records events and user properties in call order.
		/// </summary>
		private class RecordingPlatform : IPlatformAnalytics
		{
			public readonly List<(string, IDictionary<string, object>)> Events = new();
			public readonly List<(string, string)> Properties = new();
			public void LogEvent(string eventName, IDictionary<string, object> parameters) => Events.Add((eventName, parameters));
			public void SetUserProperty(string name, string value) => Properties.Add((name, value));
		}

		private readonly RecordingPlatform _platform = new();

		[Fact]
		public void FireEvent_OneTriple_LogsNameAndDescriptionKey()
		{
			// Parameters are passed as triples of name, value and type. A Value-type parameter
			// logs the value's description under the name's description.
			new AnalyticsController(_platform).FireEvent(AnalyticsEvent.LoginRememberMeSwitch,
				P.Name.SwitchStatus, P.Value.Enabled, P.Type.Value);

			var (name, parameters) = Assert.Single(_platform.Events);
			Assert.Equal("LoginRememberMeSwitch", name);
			Assert.Equal(new Dictionary<string, object> { ["switch_status"] = "Enabled" }, parameters);
		}

		[Fact]
		public void FireEvent_SeveralTriples_LogsEveryParameter()
		{
			// Three triples give three entries. The Count-type parameter keeps its number, 3,
			// rather than a description.
			new AnalyticsController(_platform).FireEvent(AnalyticsEvent.LoginBiometric,
				P.Name.LoginStatus, P.Value.Failure, P.Type.Value,
				P.Name.ErrorSource, P.Value.ErrorNoServer, P.Type.Value,
				P.Name.LoginAttempts, 3, P.Type.Count);

			var (name, parameters) = Assert.Single(_platform.Events);
			Assert.Equal("LoginBiometric", name);
			Assert.Equal(new Dictionary<string, object>
			{
				["login_status"] = "Failure", ["error_source"] = "No Server Connection", ["login_attempts"] = 3
			}, parameters);
		}

		[Fact]
		public void SetUserProperty_PassesNameAndValue()
		{
			new AnalyticsController(_platform).SetUserProperty(UserProperty.Name.RememberMe, UserProperty.Value.On);

			Assert.Equal(("RememberMe", "On"), Assert.Single(_platform.Properties));
		}
	}

	public class AnalyticsUtilTests
	{
		/// <summary>
		/// Builds a one-plan savings-rate model holding a single pre-tax deferral whose dollar and
		/// percent amounts both equal amount. There is no after-tax or Roth deferral.
		/// </summary>
		private static SavingsRateModel.Plan PreTaxPlan(decimal amount) =>
			SavingsRateModel.FromApiData(new Api.SavingsRateResponse
			{
				Data = new Api.SavingsRateData
				{
					Plans = new Api.EmployeeConnection
					{
						Nodes = new List<Api.Employee>
						{
							new Api.Employee
							{
								Deferrals = new List<Api.Deferral>
								{
									new Api.Deferral { TaxType = Api.DeferralTaxType.Pretax, DollarAmount = amount, PercentageAmount = amount }
								}
							}
						}
					}
				}
			}).Plans[0];

		/// <summary>
		/// The pre-tax value depends on the amount and on whether it is in dollars. Zero or below
		/// maps to Zero. 100 percent or 9999 dollars still maps to SliderValueSet, while 101
		/// percent or 10000 dollars maps to AboveMaxSet. The other two tax types are NotAvailable,
		/// and the last property gives the rule type.
		/// </summary>
		[Theory]
		[InlineData(0, false, UserProperty.Value.Zero)]
		[InlineData(-5, true, UserProperty.Value.Zero)]
		[InlineData(100, false, UserProperty.Value.SliderValueSet)]
		[InlineData(101, false, UserProperty.Value.AboveMaxSet)]
		[InlineData(9999, true, UserProperty.Value.SliderValueSet)]
		[InlineData(10000, true, UserProperty.Value.AboveMaxSet)]
		public void MapSavingsRateDataToUserProperties_PerTaxTypeThenRuleType(int amount, bool isDollars, UserProperty.Value preTax)
		{
			var props = AnalyticsUtil.MapSavingsRateDataToUserProperties(PreTaxPlan(amount), isDollars).ToList();

			Assert.Equal(new[]
			{
				(UserProperty.Name.PreTaxSavingsRate, preTax),
				(UserProperty.Name.AfterTaxSavingsRate, UserProperty.Value.NotAvailable),
				(UserProperty.Name.RothSavingsRate, UserProperty.Value.NotAvailable),
				(UserProperty.Name.SavingsRateType, isDollars ? UserProperty.Value.Dollar : UserProperty.Value.Percentage)
			}, props);
		}

		/// <summary>
		/// Checks that the parameter is named ErrorSource and carries the description of the
		/// expected value.
		/// </summary>
		private static void AssertErrorSource(P.Value expected, P parameter)
		{
			Assert.Equal(P.Name.ErrorSource, parameter._name);
			Assert.Equal(expected.GetDescription(), parameter._value);
		}

		/// <summary>
		/// Both mappers agree on network exceptions, and an unexpected response maps to ErrorOther
		/// just as Other does.
		/// </summary>
		[Theory]
		[InlineData(NetworkException.ExceptionType.NoNetworkConnection, P.Value.ErrorNoConnection)]
		[InlineData(NetworkException.ExceptionType.CertPinningFailure, P.Value.ErrorCertPinningFailure)]
		[InlineData(NetworkException.ExceptionType.ServerTimeout, P.Value.ErrorNoServer)]
		[InlineData(NetworkException.ExceptionType.UnexpectedResponse, P.Value.ErrorOther)]
		[InlineData(NetworkException.ExceptionType.Other, P.Value.ErrorOther)]
		public void MapException_NetworkTypes(NetworkException.ExceptionType type, P.Value expected)
		{
			var e = new NetworkException(type);
			AssertErrorSource(expected, P.MapExceptionErrorSourceParameter(e));
			AssertErrorSource(expected, AnalyticsUtil.MapExceptionToErrorSource(e));
		}

		/// <summary>
		/// Not-authenticated and invalid-refresh-token errors have no value of their own and report
		/// ErrorOther.
		/// </summary>
		[Theory]
		[InlineData(AuthException.ExceptionType.InvalidUsernameOrPassword, P.Value.ErrorBadUsernamePassword)]
		[InlineData(AuthException.ExceptionType.AccountLocked, P.Value.ErrorAccountLocked)]
		[InlineData(AuthException.ExceptionType.PlanNotAvailable, P.Value.ErrorPlanInConversion)]
		[InlineData(AuthException.ExceptionType.NotAuthenticated, P.Value.ErrorOther)]
		[InlineData(AuthException.ExceptionType.InvalidRefreshToken, P.Value.ErrorOther)]
		[InlineData(AuthException.ExceptionType.Other, P.Value.ErrorOther)]
		public void MapException_AuthTypes(AuthException.ExceptionType type, P.Value expected)
		{
			var e = new AuthException(type);
			AssertErrorSource(expected, P.MapExceptionErrorSourceParameter(e));
			AssertErrorSource(expected, AnalyticsUtil.MapExceptionToErrorSource(e));
		}

		/// <summary>
		/// Only AnalyticsUtil maps these savings-rate errors; EventParameter's mapper reports them
		/// as ErrorOther.
		/// </summary>
		[Theory]
		[InlineData(VeldaniaApiException.ExceptionType.VerifySavingsRateNotAllowed, P.Value.ErrorSavingsRateRequestNotAllowed)]
		[InlineData(VeldaniaApiException.ExceptionType.VerifySavingsRateInvalid, P.Value.ErrorSavingsRateRequestInvalid)]
		public void MapException_VeldaniaTypes_OnlyAnalyticsUtilMapsThem(VeldaniaApiException.ExceptionType type, P.Value expected)
		{
			var e = new VeldaniaApiException(type);
			AssertErrorSource(expected, AnalyticsUtil.MapExceptionToErrorSource(e));
			AssertErrorSource(P.Value.ErrorOther, P.MapExceptionErrorSourceParameter(e));
		}

		[Fact]
		public void MapException_OtherException_ReportsOther()
		{
			// An exception of any other type reports ErrorOther from both mappers.
			var e = new InvalidOperationException();
			AssertErrorSource(P.Value.ErrorOther, AnalyticsUtil.MapExceptionToErrorSource(e));
			AssertErrorSource(P.Value.ErrorOther, P.MapExceptionErrorSourceParameter(e));
		}

		/// <summary>
		/// A rate counts as changed unless the test says otherwise.
		/// </summary>
		private static SavingsRateChange.SavingsRate Rate(TaxType type, int value, int previous, bool changed = true) =>
			new SavingsRateChange.SavingsRate { DeferralTaxType = type, Value = value, PreviousValue = previous, Changed = changed };

		/// <summary>
		/// Increase or decrease comes from comparing the value with the previous value, and the tax
		/// type names the rate. An unknown tax type gives empty text.
		/// </summary>
		[Theory]
		[InlineData(TaxType.PreTax, 6, 5, "Increase Pre-tax")]
		[InlineData(TaxType.PreTax, 4, 5, "Decrease Pre-tax")]
		[InlineData(TaxType.Roth, 6, 5, "Increase Roth")]
		[InlineData(TaxType.Roth, 4, 5, "Decrease Roth")]
		[InlineData(TaxType.AfterTax, 6, 5, "Increase After-tax")]
		[InlineData(TaxType.AfterTax, 4, 5, "Decrease After-tax")]
		[InlineData(TaxType.Unknown, 6, 5, "")]
		public void MapSavingsRateChange_PerTaxTypeAndDirection(TaxType type, int value, int previous, string expected)
		{
			var change = new SavingsRateChange { SavingsRates = new List<SavingsRateChange.SavingsRate> { Rate(type, value, previous) } };

			Assert.Equal(expected, AnalyticsUtil.MapSavingsRateChangeToEventParameter(change)._value);
		}

		[Fact]
		public void MapSavingsRateChange_JoinsOnlyChangedRatesWithCommas()
		{
			// The unchanged after-tax rate is skipped, and the rest are joined in list order with
			// commas and no spaces.
			var change = new SavingsRateChange
			{
				SavingsRates = new List<SavingsRateChange.SavingsRate>
				{
					Rate(TaxType.PreTax, 8, 5), Rate(TaxType.AfterTax, 9, 2, changed: false), Rate(TaxType.Roth, 1, 3)
				}
			};

			var parameter = AnalyticsUtil.MapSavingsRateChangeToEventParameter(change);

			Assert.Equal(P.Name.SavingsRateTypeChanges, parameter._name);
			Assert.Equal("Increase Pre-tax,Decrease Roth", parameter._value);
		}
	}

	public class EventTrackerTests
	{
		private readonly EventTracker _tracker = new();

		[Fact]
		public void Increment_CountsPerKey()
		{
			// Counts are kept per key. Three increments without a screen key give 3, while the one
			// with a screen key is stored under its own entry and gives 1.
			for (var i = 0; i < 3; i++) _tracker.Increment(P.Name.ClickCount);
			_tracker.Increment("screen", P.Name.ClickCount);

			var count = _tracker.GetEventParameter(new P(P.Name.ClickCount));
			Assert.Equal(3, count._value);
			// Entries are keyed by the name's description, and counts carry the Count type.
			Assert.Equal(P.Type.Count, _tracker.eventParameters["click_count"]._type);
			Assert.Equal(1, _tracker.GetEventCountParameter("screen", P.Name.ClickCount)._value);
		}

		[Fact]
		public void AddValue_ReplacesEarlierValue()
		{
			// A second value for the same name replaces the first, leaving one entry.
			_tracker.AddValue(P.Name.SearchTerm, "bond");
			_tracker.AddValue(P.Name.SearchTerm, "stock");

			Assert.Equal("stock", Assert.Single(_tracker.eventParameters).Value._value);
		}

		[Fact]
		public void Reset_ClearsEverything()
		{
			_tracker.Increment(P.Name.ClickCount);
			_tracker.AddValue(P.Name.SearchTerm, "bond");

			// Reset removes counts and values alike, and a cleared count then looks up as null.
			_tracker.Reset();

			Assert.Empty(_tracker.eventParameters);
			Assert.Null(_tracker.GetEventCountParameter("click_count", P.Name.ClickCount));
		}
	}
}
