/*
 * Turns savings-rate plan data, savings-rate edits and exceptions into analytics user properties
 * and event parameters. Plan data yields one property per deferral tax type plus a plan-rule
 * property. An edit list yields one comma-joined string parameter. Exceptions yield an
 * error_source parameter: savings-rate verification errors are handled here and all others are
 * passed to EventParameter.MapExceptionErrorSourceParameter. All methods are static and keep no
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Source.Api.Veldania;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.Util.Extensions;

namespace Shared.Source.Analytics
{
	public static class AnalyticsUtil
	{
		/// <summary>
		/// Yields pre-tax, after-tax and Roth properties in that order, then the savings-rate type
		/// last. The sequence is lazy, so deferrals are looked up again each time it is enumerated.
		/// Example: isDollars false, a 6 percent pre-tax deferral and no Roth deferral give
		/// PreTaxSavingsRate SliderValueSet and RothSavingsRate NotAvailable.
		/// </summary>
		public static IEnumerable<(UserProperty.Name, UserProperty.Value)> MapSavingsRateDataToUserProperties(
			SavingsRateModel.Plan savingsRateData,
			bool isDollars
		)
		{
			var planRuleProp = (UserProperty.Name.SavingsRateType,
				isDollars ? UserProperty.Value.Dollar : UserProperty.Value.Percentage);

			var deferralProps =
				(new[]
					{
						SavingsRateModel.DeferralTaxType.PreTax, SavingsRateModel.DeferralTaxType.AfterTax,
						SavingsRateModel.DeferralTaxType.Roth
					}.Select(taxType =>
					{
						var userProp = MapSavingsRateTaxTypeToUserPropertyName(taxType);
						var userPropValue = MapSavingsRateValueToUserPropertyValue(savingsRateData, taxType, isDollars);
						return (userProp, userPropValue);
					})
					.Where(it => it.userProp != null)
					.Select(it => ((UserProperty.Name, UserProperty.Value)) (it.userProp.Value, it.userPropValue)));

			return deferralProps.Append(planRuleProp);
		}

		private static UserProperty.Name? MapSavingsRateTaxTypeToUserPropertyName(
			SavingsRateModel.DeferralTaxType taxType)
		{
			switch (taxType)
			{
				case SavingsRateModel.DeferralTaxType.AfterTax:
					return UserProperty.Name.AfterTaxSavingsRate;
				case SavingsRateModel.DeferralTaxType.PreTax:
					return UserProperty.Name.PreTaxSavingsRate;
				case SavingsRateModel.DeferralTaxType.Roth:
					return UserProperty.Name.RothSavingsRate;
				default:
					return null;
			}
		}

		private static UserProperty.Value MapSavingsRateValueToUserPropertyValue(
			SavingsRateModel.Plan savingsRateData,
			SavingsRateModel.DeferralTaxType taxType,
			bool isDollars
		)
		{
			// A tax type with no deferral reports NotAvailable rather than Zero; when several
			// deferrals share a tax type, only the first is examined.
			if (!savingsRateData.Deferrals.Exists(it => it.TaxType == taxType))
				return UserProperty.Value.NotAvailable;

			var deferral = savingsRateData.Deferrals.First(it => it.TaxType == taxType);

			var amount = isDollars ? deferral.DollarAmount : deferral.PercentageAmount;

			// Negative amounts report Zero as well.
			if (amount <= 0) return UserProperty.Value.Zero;

			// The limit is inclusive: 100 percent or 9999 dollars still gives SliderValueSet,
			// while 101 percent or 10000 dollars gives AboveMaxSet.
			var max = isDollars ? 9999 : 100;
			if (amount > max) return UserProperty.Value.AboveMaxSet;

			return UserProperty.Value.SliderValueSet;
		}

		/// <summary>
		/// Savings-rate verification errors get their own values; any other VeldaniaApiException
		/// type reports ErrorOther, and all other exceptions go through the general network and
		/// auth mapping.
		/// </summary>
		public static EventParameter MapExceptionToErrorSource(System.Exception ex)
		{
			switch (ex)
			{
				case VeldaniaApiException veldaniaApiException:
				{
					EventParameter.Value errorValue;
					switch (veldaniaApiException.ErrorType)
					{
						case VeldaniaApiException.ExceptionType.VerifySavingsRateNotAllowed:
							errorValue = EventParameter.Value.ErrorSavingsRateRequestNotAllowed;
							break;
						case VeldaniaApiException.ExceptionType.VerifySavingsRateInvalid:
							errorValue = EventParameter.Value.ErrorSavingsRateRequestInvalid;
							break;
						default:
							errorValue = EventParameter.Value.ErrorOther;
							break;
					}

					return new EventParameter(EventParameter.Name.ErrorSource, errorValue);
				}
				default:
					return EventParameter.MapExceptionErrorSourceParameter(ex);
			}
		}

		/// <summary>
		/// Each changed rate becomes its event description and null results are dropped. The rest
		/// are joined in input order with commas and no spaces. Example: a pre-tax increase and a
		/// Roth decrease give "Increase Pre-tax,Decrease Roth". When nothing changed, the value is
		/// an empty string.
		/// </summary>
		public static EventParameter MapSavingsRateChangeToEventParameter(
			SavingsRateChange savingsRateChange
		)
		{
			var events = savingsRateChange.SavingsRates.Select(MapSavingsRateToEventValue).ToListOrEmpty()
				.FilterNonNull()
				.Select(value => value.GetDescription());

			var eventValuesString = string.Join(",", events);

			return new EventParameter(EventParameter.Name.SavingsRateTypeChanges, eventValuesString);
		}

		public static EventParameter.Value? MapSavingsRateToEventValue(
			SavingsRateChange.SavingsRate savingsRate
		)
		{
			if (!savingsRate.Changed) return null;

			// The comparison is strict, so a rate flagged Changed whose value equals its previous
			// value counts as a decrease.
			var isSliderIncrease = savingsRate.Value > savingsRate.PreviousValue;

			switch ((isSliderIncrease, savingsRate.DeferralTaxType))
			{
				case (true, SavingsRateModel.DeferralTaxType.PreTax):
					return EventParameter.Value.IncreasePreTax;
				case (true, SavingsRateModel.DeferralTaxType.Roth):
					return EventParameter.Value.IncreaseRoth;
				case (true, SavingsRateModel.DeferralTaxType.AfterTax):
					return EventParameter.Value.IncreaseAfterTax;
				case (false, SavingsRateModel.DeferralTaxType.PreTax):
					return EventParameter.Value.DecreasePreTax;
				case (false, SavingsRateModel.DeferralTaxType.Roth):
					return EventParameter.Value.DecreaseRoth;
				case (false, SavingsRateModel.DeferralTaxType.AfterTax):
					return EventParameter.Value.DecreaseAfterTax;
				default:
					return null;
			}
		}
	}
}
