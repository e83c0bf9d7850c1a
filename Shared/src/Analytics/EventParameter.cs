/*
 * Holds one analytics event parameter as a name, a value and a kind, and writes it into a
 * dictionary keyed by the name's Description text. Enum members are never sent as identifiers:
 * their Description attributes supply the outgoing keys and strings, so renaming a member changes
 * nothing reported, but editing a description does. The value is an int for counts or a string
 * otherwise. It stays public and mutable so EventTracker can bump counters in place. The static
 * mapper turns network and authentication exceptions into an error_source parameter and is also
 * AnalyticsUtil's fallback.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Shared.Source.Api.Auth;
using Shared.Source.Api.Veldania;
using Shared.Source.Api.Support;
using Shared.Source.Util;
using Shared.Source.Util.Extensions;

namespace Shared.Source.Analytics
{
	public class EventParameter
	{
		public readonly Name _name;
		/// <summary>
		/// Holds an int from the int constructor, or a string from the string and enum
		/// constructors. EventTracker casts it to int when reading counts.
		/// </summary>
		public object _value;
		/// <summary>
		/// EventTracker's Increment methods create Count parameters; every other construction here
		/// defaults to Value.
		/// </summary>
		public readonly Type _type;

		/// <summary>
		/// Each Description is the exact key sent with the event. Casing and spacing differ between
		/// entries, such as "Filter_Bond_funds" and "Investment detail", and each is reported
		/// exactly as written.
		/// </summary>
		public enum Name
		{
			[Description("fund_count")] FundCount,
			[Description("switch_status")] SwitchStatus,
			[Description("login_attempts")] LoginAttempts,
			[Description("login_status")] LoginStatus,
			[Description("login_prompt_count")] LoginPromptCount,
			[Description("enrollment_selection")] EnrollmentSelection,
			[Description("error_selection")] ErrorSelection,
			[Description("help_selection")] HelpSelection,
			[Description("error_source")] ErrorSource,
			/// <summary>
			/// DashboardErrorCount and DashboardErrorList report under the plain keys error_count
			/// and error_list.
			/// </summary>
			[Description("error_count")] DashboardErrorCount,
			[Description("error_list")] DashboardErrorList,
			[Description("disclosures_selection")] DisclosuresSelection,
			[Description("recent_activity_count")] RecentActivityCount,
			[Description("recent_activity_status")] RecentActivityStatus,
			[Description("investment_count")] InvestmentCount,
			[Description("investment_type")] InvestmentType,
			[Description("investment_description_status")] InvestmentDescriptionStatus,
			[Description("biometric_prompt_count")] BiometricPromptCount,
			[Description("biometric_status")] BiometricStatus,
			[Description("screen_name")] ScreenName,
			[Description("savings_rate_type_changes")] SavingsRateTypeChanges,
			[Description("savings_rate_change_status")] SavingsRateChangeStatus,
			[Description("savings_rate_type")] SavingsRateType,
			[Description("savings_rate_cancel_selection")] SavingsRateCancelSelection,
			[Description("balance_breakdown_status")] BalanceBreakdownStatus,
			[Description("vested_balance_row_count")] VestedBalanceRowCount,
			[Description("retirement_outlook_status")] RetirementOutlookStatus,
			[Description("savings_rate_change")] SavingsRateChange,
			[Description("retirement_outlook_changes")] RetirementOutlookChanges,
			[Description("plan_count_active")] PlanCountActive,
			[Description("plan_count_inactive")] PlanCountInactive,
			[Description("brand_name_selection")] BrandNameSelection,
			[Description("plan_count")] PlanCount,
			[Description("top_category_count")] TopCategoryCount,
			[Description("top_category_detail_type")] TopCategoryDetailType,
			[Description("detail_view_count")] DetailViewCount,
			[Description("click_count")] ClickCount,
			[Description("cancel_count")] CancelCount,
			[Description("filter_count")] FilterCount,
			[Description("search_term")] SearchTerm,
			[Description("investment_click_count")] InvestmentClickCount,
			[Description("Filter_balanced_funds")] FilterBalancedFunds,
			[Description("Filter_stock_funds")] FilterStockFunds,
			[Description("Filter_Bond_funds")] FilterBondFunds,
			[Description("Filter_Capital_Pres_funds")] FilterCapitalPresFunds,
			[Description("Filter_Other_funds")] FilterOtherfunds,
			[Description("Filter_Unrated_funds")] FilterUnratedfunds,
			[Description("Filter_Any_Stars")] FilterAnyStars,
			[Description("Filter_2_Stars")] Filter2Stars,
			[Description("Filter_3_Stars")] Filter3Stars,
			[Description("Filter_4_Stars")] Filter4Stars,
			[Description("Filter_5_Stars")] Filter5Stars,
			[Description("Filter_cancel")] FilterCancel,
			[Description("Balanced_definition")] BalancedDefinition,
			[Description("Stock_definition")] StockDefinition,
			[Description("Bond_definition")] BondDefinition,
			[Description("Cap_Pres_definition")] CapPresDefinition,
			[Description("Other_definition")] OtherDefinition,
			[Description("Morningstar_definition")] MorningstarDefinition,
			[Description("Investment Filter")] InvestmentFilter,
			[Description("Investment Search")] InvestmentSearch,
			[Description("Investment detail")] InvestmentDetail
		}

		/// <summary>
		/// Marks a parameter as a running count or a plain value; AddToDictionary does not use it.
		/// </summary>
		public enum Type
		{
			Value,
			Count
		}

		/// <summary>
		/// Descriptions are the reported strings. ErrorOther and Other both report "Other", so the
		/// two cannot be told apart downstream.
		/// </summary>
		public enum Value
		{
			[Description("Enabled")] Enabled,
			[Description("Disabled")] Disabled,
			[Description("Success")] Success,
			[Description("Failure")] Failure,
			[Description("Yes")] Yes,
			[Description("No")] No,
			[Description("Cancel")] Cancel,
			[Description("Retry")] Retry,
			[Description("Default")] Default,
			[Description("Error")] Error,
			[Description("Login Help")] LoginHelp,
			[Description("Unlock Account")] UnlockAccount,
			[Description("Log out")] LogOut,
			[Description("Forgot Username")] ForgotUsername,
			[Description("Forgot Password")] ForgotPassword,
			[Description("Account Locked")] ErrorAccountLocked,
			[Description("No Server Connection")] ErrorNoServer,
			[Description("No Internet Connection")] ErrorNoConnection,
			[Description("Bad Credentials")] ErrorBadUsernamePassword,
			[Description("Plan in Conversion")] ErrorPlanInConversion,
			[Description("Cert Pinning Failure")] ErrorCertPinningFailure,
			[Description("Authentication Error")] ErrorBiometricAuthentication,
			[Description("Token Error")] ErrorToken,
			[Description("Other")] ErrorOther,
			[Description("Balance Null")] DashboardInvalidBalance,
			[Description("Dashboard Response Failure")] DashboardResponseFailure,
			[Description("Request Data Invalid")] ErrorSavingsRateRequestInvalid,
			[Description("Request Not Allowed")] ErrorSavingsRateRequestNotAllowed,
			[Description("Balance Breakdown")] ErrorBalanceBreakdown,
			[Description("Vested Balance")] ErrorVestedBalance,
			[Description("Investment List")] ErrorInvestmentList,
			[Description("My Investments")] DashboardMyInvestmentsCard,
			[Description("Personal Rate of Return")] DashboardRateOfReturnCard,
			[Description("Recent Activity")] DashboardRecentActivityCard,
			[Description("Savings Rate")] DashboardSavingsRateCard,
			[Description("Retirement Outlook")] DashboardRetirementOutlookCard,
			[Description("Terms & conditions")] TermsAndConditions,
			[Description("Core Fund")] CoreFund,
			[Description("Model")] Model,
			[Description("Pre-Tax")] PreTax,
			[Description("Roth")] Roth,
			[Description("After-Tax")] AfterTax,
			[Description("Affirm Pre-tax when Auto-Enrolled")] AffirmPreTax,
			[Description("Increase Pre-tax")] IncreasePreTax,
			[Description("Decrease Pre-tax")] DecreasePreTax,
			[Description("Increase Roth")] IncreaseRoth,
			[Description("Decrease Roth")] DecreaseRoth,
			[Description("Increase After-tax")] IncreaseAfterTax,
			[Description("Decrease After-tax")] DecreaseAfterTax,
			[Description("Yes, Discard")] YesDiscard,
			[Description("N/A")] NotApplicable,
			[Description("Pre-tax Savings Rate")] PreTaxSavingsRate,
			[Description("Salary")] Salary,
			[Description("Age")] Age,
			[Description("Assets")] Assets,
			[Description("Balanced")] Balanced,
			[Description("Stock")] Stock,
			[Description("Bond")] Bond,
			[Description("Capital Preservation")] CapitalPreservation,
			[Description("Other")] Other

		}

		/// <summary>
		/// Stores the enum's description text rather than the enum, so _value is a string; for
		/// example, ErrorNoServer is stored as "No Server Connection".
		/// </summary>
		public EventParameter(Name name, Value eventValue, Type type = Type.Value)
		{
			_name = name;
			_value = eventValue.GetDescription();
			_type = type;
		}

		/// <summary>
		/// With no value given, the count starts at 1.
		/// </summary>
		public EventParameter(Name name, int intValue = 1, Type type = Type.Value)
		{
			_name = name;
			_value = intValue;
			_type = type;
		}

		public EventParameter(Name name, string stringValue, Type type = Type.Value)
		{
			_name = name;
			_value = stringValue;
			_type = type;
		}

		/// <summary>
		/// Adds under the name's description. Per the IDictionary.Add contract, this throws
		/// ArgumentException when that key is already present, so two parameters with the same Name
		/// cannot go into one dictionary.
		/// </summary>
		public void AddToDictionary(IDictionary<string, object> dictionary)
		{
			dictionary.Add(_name.GetDescription(), _value);
		}

		public static EventParameter MapExceptionErrorSourceParameter(System.Exception e)
		{
			EventParameter.Value? errorValue = null;

			// The error type is matched by its runtime enum type, which keeps network and auth
			// errors apart even though both come through BaseException.ErrorType. A
			// non-BaseException input gives null, and null or any other error type matches no case
			// and ends as ErrorOther.
			switch ((e as BaseException)?.ErrorType)
			{
				case NetworkException.ExceptionType networkError:
					switch (networkError)
					{
						case NetworkException.ExceptionType.NoNetworkConnection:
							errorValue = EventParameter.Value.ErrorNoConnection;
							break;
						case NetworkException.ExceptionType.CertPinningFailure:
							errorValue = EventParameter.Value.ErrorCertPinningFailure;
							break;
						case NetworkException.ExceptionType.ServerTimeout:
							errorValue = EventParameter.Value.ErrorNoServer;
							break;
                        // UnexpectedResponse and Other share ErrorOther.
                        case NetworkException.ExceptionType.UnexpectedResponse:
						case NetworkException.ExceptionType.Other:
							errorValue = EventParameter.Value.ErrorOther;
							break;
						// A network type not listed above throws ArgumentOutOfRangeException
						// instead of reporting ErrorOther, so a new NetworkException type needs a
						// case here.
						default:
							throw new System.ArgumentOutOfRangeException();
					}

					break;

				case AuthException.ExceptionType authError:
					switch (authError)
					{
						case AuthException.ExceptionType.InvalidUsernameOrPassword:
							errorValue = EventParameter.Value.ErrorBadUsernamePassword;
							break;
						case AuthException.ExceptionType.AccountLocked:
							errorValue = EventParameter.Value.ErrorAccountLocked;
							break;
						case AuthException.ExceptionType.PlanNotAvailable:
							errorValue = EventParameter.Value.ErrorPlanInConversion;
							break;
						// These auth types break with errorValue still null, so they end up as
						// ErrorOther below.
						case AuthException.ExceptionType.NotAuthenticated:
						case AuthException.ExceptionType.Other:
						case AuthException.ExceptionType.InvalidRefreshToken:
							break;
						// As with network errors, an unlisted auth type throws rather than
						// reporting ErrorOther.
						default:
							throw new System.ArgumentOutOfRangeException();
					}

					break;

			}

			// Example: a PlanNotAvailable auth error gives "Plan in Conversion", and a plain
			// exception gives "Other".
			var value = errorValue ?? EventParameter.Value.ErrorOther;

			return new EventParameter(EventParameter.Name.ErrorSource, value);
		}
	}
}
