namespace Shared.Source.App.Base
{
	/// <summary>
	/// The screens and actions a view model can send the app to through its NavEvent.
	/// </summary>
	public enum NavigationDestinations
	{
		Dashboard,
		AssetAllocation,
		RetirementOutlookCalculator,
		ActivityHistory,
		VestedBalance,
		VestedBalanceInfo,
		Profile,
		TermsAndConditions,
		DialNumber,
		FinancialLiteracy,
		RateOfReturnDetail,
		InvestmentsDetail,
		InvestmentListFilter,
		AllFunds,
		AllFundsList,
		ModelMakeupList,
		WhyMixMatters,
		AppointmentsSecureMessaging,
		RetirementOutlookSalaryGate,
		RetirementOutlookSeeHowWeCalculate,
		RetirementOutlookConfirm,
		SavingsRateCalculator,
		SavingsRateReview,
		SavingsRateConsequences
	}
}
