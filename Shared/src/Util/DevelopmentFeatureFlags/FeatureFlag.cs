/*
 * Names seven development feature flags, and PlanPicker, as the first member, is the value a
 * FeatureFlag has by default.
 */
namespace Shared.Source.Util.DevelopmentFeatureFlags
{
    public enum FeatureFlag
    {
        PlanPicker,
        ProfilePlanPickerRedesign,
        AssetAllocationScreen,
        AssetAllocationScreenTabs,
        MyInvestmentsSeeAllFundsButton,
        FundDetailsModelMakeupButton,
        InvestmentsFilterButton
    }
}
