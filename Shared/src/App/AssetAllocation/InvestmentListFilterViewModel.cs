/*
 * Backs the fund-list filter screen by holding one AllFundsListFilter and editing it in place.
 * Static members supply the localized labels and accessibility strings the view binds to. User
 * category and rating changes go through private setters that update the filter and record
 * analytics values in an EventTracker, while resets pass fromReset so nothing is recorded.
 * Info-button taps push popover HTML through ShowPopover and count the tap. Apply pushes the
 * filter to ApplyFilters and sends the accumulated values as one analytics event; cancel sends a
 * cancel event and clears the tracker without pushing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Shared.Resources.Localization;
using Shared.Source.Analytics;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.App.Base;
using Shared.Source.App.AssetAllocation.AllFundsList;
using Shared.Source.App.AssetAllocation.AllFundsList.Filter;

namespace Shared.Source.App.AssetAllocation
{
    public class InvestmentListFilterViewModel : NavigationViewModel, IViewModel
    {
        /// <summary>
        /// A plain Subject keeps no history, so only views subscribed at the moment of a tap
        /// receive the popover text.
        /// </summary>
        readonly Subject<string> _showPopover = new Subject<string>();

        /// <summary>
        /// Collects analytics parameters from filter edits and info taps until the next apply or
        /// cancel, which send or discard them and then reset the tracker.
        /// </summary>
        readonly EventTracker _eventTracker = new EventTracker();

        /// <summary>
        /// These four are static fields, so they read their localized strings once at type
        /// initialization, while the property getters below read theirs on every access.
        /// </summary>
        public static string ScreenTitle = LocalizedStrings.Filter_Screen_Title;

        public static string ScreenAccessibility = AccessibilityStrings.InvestmentListFilter_Screen_Title;

        public static string MorningstarAnyRatingButtonText = LocalizedStrings.Filter_Any;

        public static string MorningstarAndUpButtonText = LocalizedStrings.Filter_And_Up;

        public static string CancelButtonAccessibilityString
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_CancelButton;
            }
        }

        public static string CancelButtonText
        {
            get
            {
                return LocalizedStrings.FIlter_Cancel_Button;
            }
        }

        public static string ApplyButtonAccessibilityString
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_Apply_Button;
            }
        }

        public static string ApplyButtonText
        {
            get
            {
                return LocalizedStrings.FIlter_Apply_Button;
            }
        }


        public static string CategorySectionHeaderText
        {
            get
            {
                return LocalizedStrings.FIlter_Category_Heading;
            }
        }

        public static string CategoryHeadingAccessibility
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_Secret_Heading;
            }
        }

        public static string SliderButtonAccessibility
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_Slider_Button;
            }
        }

        public static string BalancedCategoryFilterTitle
        {
            get
            {
                return LocalizedStrings.Filter_Balanced_Title;
            }
        }

        public static string BalancedCategoryInfoLinkTitle
        {
            get
            {
                return LocalizedStrings.Filter_Balanced_Description;
            }
        }

        /// <summary>
        /// The category accessibility labels all fill the shared category-name template with that
        /// category's title, so renaming a title also changes its spoken label.
        /// </summary>
        public static string BalancedCategoryAccessibilityLabel
        {
            get 
            { 
                return string.Format(AccessibilityStrings.InvestmentListFilter_Category_Name, BalancedCategoryFilterTitle);
            }
        }

        /// <summary>
        /// The definition labels use the shared description template in the same way, with the
        /// category title as the only format argument.
        /// </summary>
        public static string BalancedDefinitionAccessibilityLabel
        {
            get
            {
                return string.Format(AccessibilityStrings.InvestmentListFilter_Category_Description, BalancedCategoryFilterTitle);
            }
        }

        public static string StockCategoryFilterTitle
        {
            get
            {
                return LocalizedStrings.Filter_Stock_Title;
            }
        }

        public static string StockCategoryInfoLinkTitle
        {
            get
            {
                return LocalizedStrings.Filter_Stock_Description;
            }
        }

        public static string StockCategoryAccessibilityLabel
        {
            get
            {
                return string.Format(AccessibilityStrings.InvestmentListFilter_Category_Name, StockCategoryFilterTitle);
            }
        }

        public static string StockDefinitionAccessibilityLabel
        {
            get
            {
                return string.Format(AccessibilityStrings.InvestmentListFilter_Category_Description, StockCategoryFilterTitle);
            }
        }
        public static string BondCategoryFilterTitle
        {
            get
            {
                return LocalizedStrings.Filter_Bond_Title;
            }
        }

        public static string BondCategoryInfoLinkTitle
        {
            get
            {
                return LocalizedStrings.Filter_Bond_Description;
            }
        }

        public static string BondCategoryAccessibilityLabel
        {
            get
            {
                return string.Format(AccessibilityStrings.InvestmentListFilter_Category_Name, BondCategoryFilterTitle);
            }
        }

        public static string BondDefinitionAccessibilityLabel
        {
            get
            {
                return string.Format(AccessibilityStrings.InvestmentListFilter_Category_Description, BondCategoryFilterTitle);
            }
        }

        public static string CapitalPreservationCategoryFilterTitle
        {
            get
            {
                return LocalizedStrings.Filter_Capital_Title;
            }
        }
      
        public static string CapitalPreservationCategoryInfoLinkTitle
        {
            get
            {
                return LocalizedStrings.FIlter_Capital_Description;
            }
        }

        public static string CapitalPreservationCategoryAccessibilityLabel
        {
            get
            {
                return string.Format(AccessibilityStrings.InvestmentListFilter_Category_Name, CapitalPreservationCategoryFilterTitle);
            }
        }

        public static string CapitalPreservationDefinitionAccessibilityLabel
        {
            get
            {
                return string.Format(AccessibilityStrings.InvestmentListFilter_Category_Description, CapitalPreservationCategoryFilterTitle);
            }
        }

        public static string OtherCategoryFilterTitle
        {
            get
            {
                return LocalizedStrings.Filter_Other_Title;
            }
        }

        public static string OtherCategoryInfoLinkTitle
        {
            get
            {
                return LocalizedStrings.Filter_Other_Description;
            }
        }

        public static string OtherCategoryAccessibilityLabel
        {
            get
            {
                return string.Format(AccessibilityStrings.InvestmentListFilter_Category_Name, OtherCategoryFilterTitle);
            }
        }

        public static string OtherDefinitionAccessibilityLabel
        {
            get
            {
                return string.Format(AccessibilityStrings.InvestmentListFilter_Category_Description, OtherCategoryFilterTitle);
            }
        }

        public static string MorningstarSectionHeaderText
        {
            get
            {
                return LocalizedStrings.Filter_MorningStar_Heading;
            }
        }

        public static string MorningStarFilterSectionAccessibility
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_MorningStar_Rating;
            }
        }

        public static string MorningStarFilter2Accessibility
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_MorningStar_Filter_2;
            }
        }

        public static string MorningStarFilter3Accessibility
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_MorningStar_Filter_3;
            }
        }

        public static string MorningStarFilter4Accessibility
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_MorningStar_Filter_4;
            }
        }

        public static string MorningStarFilter5Accessibility
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_MorningStar_Filter_5;
            }
        }

        public static string MorningStarFilterAnyAccessibility
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_MorningStar_Filter_Any;
            }
        }

        public static string UnratedFilterTitle
        {
            get
            {
                return LocalizedStrings.Filter_Unrated_Title;
            }
        }

        public static string UnratedFilterSubtext 
        {
            get
            {
                return LocalizedStrings.Filter_Unrated_Description;
            }
        }

        public static string UnratedFundsAccessibility
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_Unrated_Funds;
            }
        }

        public static string UnratedFundsToggleAccessibility
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_Unrated_Slider;
            }
        }

        public static string UnratedFundsDescriptionAccessibility
        {
            get
            {
                return AccessibilityStrings.InvestmentListFilter_UnratedDescription;
            }
        }

        /// <summary>
        /// The one filter object this view model mutates; ApplyFilters emits this same reference
        /// every time, so a subscriber that keeps it also sees later edits.
        /// </summary>
        public readonly AllFundsListFilter CurrentFundListFilterSettings = new AllFundsListFilter();

        /// <summary>
        /// A buffer of one means a subscriber that joins late immediately gets the most recent
        /// filter pushed, and gets nothing if no push has happened yet.
        /// </summary>
        readonly ReplaySubject<AllFundsListFilter> _applyFilters = new ReplaySubject<AllFundsListFilter>(1);
        public IObservable<string> ShowPopover => _showPopover;
        public IObservable<AllFundsListFilter> ApplyFilters => _applyFilters;

        /// <summary>
        /// The analytics controller goes to the NavigationViewModel base, which supplies the
        /// _analytics used by the apply and cancel handlers.
        /// </summary>
        public InvestmentListFilterViewModel(IAnalyticsController analytics) : base(analytics)
        {
            CurrentFundListFilterSettings = new AllFundsListFilter();
        }

        public void SetUp(ISetupData setupData = null)
        {

        }

        public void ViewDidShow()
        {

        }

        public void TearDown()
        {

        }

        /// <summary>
        /// Each known info-button type maps to one HTML popover string and one tracker counter; any
        /// type not listed falls through and does nothing.
        /// </summary>
        public void HandleInfoButtonTap(InvestmentFilterInfoButtonType type)
        {
            switch (type)
            {
                case InvestmentFilterInfoButtonType.Balanced:
                    // The counter is held in the tracker and only leaves it when
                    // ApplyFilterAnalytics sends the tracker's values; a cancel resets it instead.
                    _showPopover?.OnNext(HtmlStrings.AssetAllocations_Balanced_Popover);
                    _eventTracker.Increment(EventParameter.Name.BalancedDefinition);
                    break;
                case InvestmentFilterInfoButtonType.Stock:
                    _showPopover?.OnNext(HtmlStrings.AssetAllocations_Stock_Popover);
                    _eventTracker.Increment(EventParameter.Name.StockDefinition);
                    break;
                case InvestmentFilterInfoButtonType.Bond:
                    _showPopover?.OnNext(HtmlStrings.AssetAllocations_Bond_Popover);
                    _eventTracker.Increment(EventParameter.Name.BondDefinition);
                    break;
                case InvestmentFilterInfoButtonType.CapitalPreservation:
                    _showPopover?.OnNext(HtmlStrings.AssetAllocations_CapitalPreservation_Popover);
                    _eventTracker.Increment(EventParameter.Name.CapPresDefinition);
                    break;
                case InvestmentFilterInfoButtonType.Other:
                    _showPopover?.OnNext(HtmlStrings.AssetAllocations_Other_Popover);
                    _eventTracker.Increment(EventParameter.Name.OtherDefinition);
                    break;
                case InvestmentFilterInfoButtonType.MorningStar:
                    _showPopover?.OnNext(HtmlStrings.MorningStart_Popover);
                    _eventTracker.Increment(EventParameter.Name.MorningstarDefinition);
                    break;
            }
        }

        /// <summary>
        /// Sends all values held by the tracker as the parameters of a single ApplyFilter event,
        /// then resets so the next apply only reports later edits.
        /// </summary>
        void ApplyFilterAnalytics()
        {
            _analytics.FireEvent(AnalyticsEvent.ApplyFilter, _eventTracker.eventParameters.Values.ToArray());
            _eventTracker.Reset();
        }

        /// <summary>
        /// The entry point for a user toggling a category; it takes the recording path, so the new
        /// state is added to the analytics values.
        /// </summary>
        public void ApplyCategoryFilterSelection(AllInvestmentsModel.AssetTopCategory type, bool enabled)
        {
            SetCategoryFilter(type, enabled);
        }

        /// <summary>
        /// The entry point for a user rating choice; it records both the chosen rating and the
        /// include-unrated flag.
        /// </summary>
        public void HandleMorningStarFilterSelection(MorningStarFilterSelection selection, bool includeUnrated)
        {
            SetMorningStarFilter(selection, includeUnrated);
        }

        /// <summary>
        /// Sends a fixed cancel parameter, then drops the tracked values; it does not push to
        /// ApplyFilters and leaves CurrentFundListFilterSettings as it is.
        /// </summary>
        public void HandleCancelFilterButtonTap()
        {
            _analytics.FireEvent(AnalyticsEvent.FilterCancel, new EventParameter(EventParameter.Name.FilterCancel, EventParameter.Value.Cancel, EventParameter.Type.Value));
            _eventTracker.Reset();
        }

        /// <summary>
        /// Each reset is called with false so that only the final push notifies the UI: all
        /// categories on, any rating with unrated included, empty name text, then exactly one emit.
        /// </summary>
        public void HandleResetToDefaultFilters()
        {
            ResetCategoryFilters(false);
            ResetMorningStarFilters(false);
            CurrentFundListFilterSettings.SetInvestmentNameTextFilter(string.Empty);
            SendRefreshNotificationToFilterUI();
        }

        /// <summary>
        /// Sets any rating with unrated funds included, through the non-recording path, so
        /// resetting adds nothing to the analytics values.
        /// </summary>
        public void ResetMorningStarFilters(bool shouldToggleRefresh = true)
        {
            SetMorningStarFilter(MorningStarFilterSelection.AnyRating, true, true);

            if (shouldToggleRefresh)
            {
                SendRefreshNotificationToFilterUI();
            }
        }

        /// <summary>
        /// Clears only the rating choice and carries over the include-unrated flag; for example, "4
        /// and up" with unrated off becomes any rating with unrated still off.
        /// </summary>
        public void ResetMorningStarRadioFilter(bool shouldToggleRefresh = true)
        {
            // The existing filter must be read before the setter overwrites it, since its
            // IncludeUnrated value is passed back in.
            var existingMorningStarFilter = GetMorningStarFilter();
            SetMorningStarFilter(MorningStarFilterSelection.AnyRating, existingMorningStarFilter.IncludeUnrated, true);
            
            if (shouldToggleRefresh)
            {
                SendRefreshNotificationToFilterUI();
            }
        }
        /// <summary>
        /// Keeps the chosen rating but turns unrated funds back on; for example, "3 and up" with
        /// unrated off becomes "3 and up" with unrated on.
        /// </summary>
        public void ResetMorningStarRatedOnlyFilter(bool shouldToggleRefresh = true)
        {
            var existingMorningStarFilter = GetMorningStarFilter();
            SetMorningStarFilter(existingMorningStarFilter.Type, true, true);

            if (shouldToggleRefresh)
            {
                SendRefreshNotificationToFilterUI();
            }
        }

        /// <summary>
        /// Enables all five top categories through the non-recording path, then pushes once unless
        /// the caller asked it not to.
        /// </summary>
        public void ResetCategoryFilters(bool shouldToggleRefresh = true)
        {            
            SetCategoryFilter(AllInvestmentsModel.AssetTopCategory.Balanced, true, true);
            SetCategoryFilter(AllInvestmentsModel.AssetTopCategory.Stock, true, true);
            SetCategoryFilter(AllInvestmentsModel.AssetTopCategory.Bond, true, true);
            SetCategoryFilter(AllInvestmentsModel.AssetTopCategory.Capitalpreservation, true, true);
            SetCategoryFilter(AllInvestmentsModel.AssetTopCategory.Other, true, true);

            if (shouldToggleRefresh)
            {
                SendRefreshNotificationToFilterUI();
            }
        }

        /// <summary>
        /// The filter is pushed to subscribers before the analytics event is sent, and the tracker
        /// is reset only after the event has gone out.
        /// </summary>
        public void HandleApplyFilterButtonTap()
        {
            SendRefreshNotificationToFilterUI();
            ApplyFilterAnalytics();
        }

        /// <summary>
        /// Every push emits the same CurrentFundListFilterSettings instance; the reset methods call
        /// this unless shouldToggleRefresh is false.
        /// </summary>
        public void SendRefreshNotificationToFilterUI()
        {
            _applyFilters.OnNext(CurrentFundListFilterSettings);
        }

        /// <summary>
        /// These getters pass straight through to the filter object, so they reflect edits made
        /// since the last push as well as pushed ones.
        /// </summary>
        public List<AllInvestmentsModel.AssetTopCategory> GetSelectedFilterTopCategories()
        {
            return CurrentFundListFilterSettings.GetSelectedFilterTopCategories();
        }

        public List<CategoryFilter> GetAllCategoryFilters()
        {
            return CurrentFundListFilterSettings.GetAllCategoryFilters();
        }

        public CategoryFilter GetCategoryFilterByType(AllInvestmentsModel.AssetTopCategory type)
        {
            return CurrentFundListFilterSettings.GetCategoryFilterByType(type);
        }

        /// <summary>
        /// The rating reset methods rely on this to read the current Type and IncludeUnrated before
        /// writing a new rating setting.
        /// </summary>
        public MorningStarFilter GetMorningStarFilter()
        {
            return CurrentFundListFilterSettings.GetMorningStarFilter();
        }

        /// <summary>
        /// Updates the filter, and unless the call comes from a reset, records the enabled state as
        /// "True" or "False" under the category's analytics name.
        /// </summary>
        void SetCategoryFilter(AllInvestmentsModel.AssetTopCategory type, bool enabled, bool fromReset = false)
        {
            CurrentFundListFilterSettings.SetCategoryFilter(type, enabled);

            if (!fromReset)
            {
                _eventTracker.AddValue(AllFundsMapMethods.MapCategoryToEventParameterName(type), enabled.ToString());
            }
        }

        /// <summary>
        /// Updates the filter, and unless the call comes from a reset, records the chosen rating
        /// with the value "True" plus the include-unrated flag as its own parameter.
        /// </summary>
        void SetMorningStarFilter(MorningStarFilterSelection selection, bool includeUnrated, bool fromReset = false)
        {
            CurrentFundListFilterSettings.SetMorningStarFilter(selection, includeUnrated);

            if (!fromReset)
            {
                _eventTracker.AddValue(AllFundsMapMethods.MapMorningStarSelectionToName(selection), true.ToString());
                _eventTracker.AddValue(EventParameter.Name.FilterUnratedfunds, includeUnrated.ToString());
            }
        }
    }
}
