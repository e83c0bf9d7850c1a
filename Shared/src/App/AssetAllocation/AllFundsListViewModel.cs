/*
 * Backs the all-investments list screen. Each pull reads the full investment plan from the
 * repository and maps it through the shared filter settings held by FilterViewModel into
 * top-category groups. It then publishes list data, an empty or default view state, a count label
 * and disclaimer HTML. A pull starts when the view shows, when search text changes, and when
 * FilterViewModel emits new filter selections, which are also turned into filter chips for the
 * view. Each pull raises the loading counter once, and its success or error path lowers it again.
 * Header taps push popover HTML and investment taps fire navigation to the detail screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Shared.Resources.Localization;
using Shared.Source.Analytics;
using Shared.Source.Api.Veldania;
using Shared.Source.App.AssetAllocation.AllFundsList;
using Shared.Source.App.AssetAllocation.AllFundsList.Filter;
using Shared.Source.App.AssetAllocation.AllFundsList.Filter.Chips;
using Shared.Source.App.Base;
using Shared.Source.GraphQL.AppModels;
using static Shared.Source.GraphQL.AppModels.AllInvestmentsModel;
using Shared.Source.Util;
using Shared.Source.Util.DevelopmentFeatureFlags;
using Shared.Source.Util.Extensions;
using Investment = Shared.Source.App.AssetAllocation.AllFundsList.Investment;


namespace Shared.Source.App.AssetAllocation
{
	public class AllFundsListViewModel : NavigationViewModel, IViewModel
	{
		public enum ViewState
		{
			Default,
			Empty,
			Error
		}

		private const string TAG = "AllFundsListViewModel";
		private const string START = "START";
		private const string EVENT = "EVENT";

		public static string ScreenTitle = "*ALL INVESTMENTS*";
		public static string ErrorTitle = "*Sorry*";
		public static string ErrorBody = "*It looks like there aren’t any investments that fit your filter criteria.*";
		public static string FilterAgainButtonText = "*Filter Again*";
		public static string FilterButtonText = "*Filter*";
		public static string FilterButtonAccessibilityString = string.Empty;
		public static string FilterSearchBarPlaceholderText = "* Enter investment name *";

		/// <summary>
		/// Brand of the plan selected at construction time: GetSelectedPlanIid is evaluated once
		/// while the chain is built, so a later plan selection does not re-target this stream.
		/// </summary>
		public readonly IObservable<IBrand> PartnerBrand;

		public IObservable<List<IFilterChip>> UpdateFilterChips;
		public InvestmentListFilterViewModel FilterViewModel;

		private readonly IVeldaniaRepository _veldaniaRepository;
		/// <summary>
		/// Counts outstanding loads rather than holding a flag, so each Increment through
		/// ToggleLoadingState(true) needs a matching Decrement or the indicator stays on.
		/// </summary>
		private readonly LoadingStateTracker _loadingEvent = new LoadingStateTracker();
		/// <summary>
		/// Replays the last state, so a view that subscribes after a load has finished still
		/// receives it.
		/// </summary>
		private readonly ReplaySubject<ViewState> _viewState = new ReplaySubject<ViewState>(1);
		private readonly ReplaySubject<Plan> _apiData = new ReplaySubject<Plan>(1);

		public static string CloseButtonAccessibilityString => AccessibilityStrings.Close_Button;
		public static string CloseButtonText => LocalizedStrings.Close;
		public static string BackButtonText => LocalizedStrings.Back;
		public static string FilterChipCategoriesText_Plural => "Categories";
		public static string FilterChipCategoryText_Singular => "Category";
		public static string FilterChipExcludeUnratedText => "*Exclude Unrated*";

		/// <summary>
		/// Read from the feature flag on every access, not cached.
		/// </summary>
		public bool ShouldDisplayInvestmentsFilterButton => DevelopmentFeatureFlags.IsEnabled(FeatureFlag.InvestmentsFilterButton);
		public IObservable<bool> Loading => _loadingEvent.IsLoadingObservable;
		public bool IsLoading => _loadingEvent.IsLoading;

		public IObservable<ViewState> ListState => _viewState;
		public IListDataSource<TopCategory> ListData => _listDataSource;
		public IObservable<string> InvestmentsCount => _investmentsCount;
		public IObservable<string> ShowDisclaimerHtmlView => _showDislaimerPopover;
		public IObservable<Unit> DataUpdated => _dataUpdated;
		public IObservable<string> ShowPopover => _showPopover;

		private readonly ListDataSource<TopCategory> _listDataSource = new ListDataSource<TopCategory>();
		private List<TopCategory> _listData = new List<TopCategory>();

		private readonly ReplaySubject<string> _investmentsCount = new ReplaySubject<string>(1);

		/// <summary>
		/// Plain subject: a disclaimer request reaches only views subscribed at that moment and is
		/// not replayed to later subscribers.
		/// </summary>
		private readonly Subject<string> _showDislaimerPopover = new Subject<string>();
		/// <summary>
		/// Rebuilt on each successful mapping; an empty string means there are no disclaimers to
		/// show.
		/// </summary>
		private string _availableInvestmentsPerformanceDisclaimersHTML = "";

		private readonly ReplaySubject<Unit> _dataUpdated = new ReplaySubject<Unit>(1);

		/// <summary>
		/// Also a plain subject, so header popovers are not replayed to views that subscribe later.
		/// </summary>
		private readonly Subject<string> _showPopover = new Subject<string>();

		public AllFundsListViewModel(
			IBrandingHelper brandingHelper,
			IVeldaniaRepository veldaniaRepository,
			IAnalyticsController analytics,
			  InvestmentListFilterViewModel filterViewModel) : base(analytics)
		{
			_veldaniaRepository = veldaniaRepository;
			FilterViewModel = filterViewModel;

			// Each emitted filter selection becomes a chip list and triggers a reload through
			// HandleFundsListFilter. Because Do runs only inside a subscription, filter changes
			// reload the list only while something subscribes to UpdateFilterChips, and once per
			// subscriber.
			UpdateFilterChips = FilterViewModel.ApplyFilters
									.Transform(MapSelectionsToFilterChips())
									.Do(HandleFundsListFilter)
									.AsObservable();

			PartnerBrand = _veldaniaRepository
				.GetDashboardDataObservable()
				.SelectPlan(_veldaniaRepository.GetSelectedPlanIid())
				.SelectBrand()
				.MapBrand(brandingHelper);

		}



		//================================================
		// IViewModel implementations
		//================================================
		public void SetUp(ISetupData? setupData = null)
		{
		}

		/// <summary>
		/// Reloads on every appearance, so returning to this screen from another one refreshes the
		/// list.
		/// </summary>
		public void ViewDidShow()
		{
			PullData();
		}

		public void TearDown()
		{
		}

		private void PullData()
		{
			GetInvestmentsData(FilterViewModel.CurrentFundListFilterSettings);
		}

		//================================================
		// API Methods
		//================================================
		private void GetInvestmentsData(AllFundsListFilter filterSettings)
		{
			// Raised before subscribing; it is lowered at the end of InitializeCategoryList or in
			// the error handler.
			ToggleLoadingState(true);

			_veldaniaRepository
				.GetAllInvestmentsObservable()
				.DefaultIfEmpty()
				.Subscribe(data =>
				{
					InitializeCategoryList(data);
				},
				err =>
				{
					// On a load error the screen shows the empty state with a zero count label,
					// and list data and disclaimers from the last successful load are left in
					// place.
					UpdateViewState(0);
					UpdateInvestmentCount(0);
					ToggleLoadingState(false);
				});

		}

		/// <summary>
		/// Maps the plan through the current filter settings and publishes state, count, list and
		/// disclaimers; when mapping throws, the empty state and a zero count are published as on a
		/// load error, and the loading counter is still released.
		/// </summary>
		private void InitializeCategoryList(Plan data)
		{
			LocalLogger.Log(TAG, nameof(InitializeCategoryList), START);

			try
			{
				_listData = AllFundsMapMethods.MapApiDataToTopCategoryList(data, FilterViewModel.CurrentFundListFilterSettings, HandleHeaderTap, HandleInvestmentTap);
				// A category that sorts itself calls SortAction, which republishes DataUpdated so
				// the view redraws.
				_listData.ForEach(x => x.SortAction = () => _dataUpdated.OnNext(Unit.Default));

				// The same count drives both the view state and the label: 0 gives Empty and
				// "*INVESTMENTS* | 0", while 5 gives Default and "*INVESTMENTS* | 5".
				int count = AllFundsMapMethods.GetInvestmentCount(_listData);
				UpdateViewState(count);
				UpdateInvestmentCount(count);
				// Data source and disclaimers are set before DataUpdated fires, so listeners
				// reacting to it read the new list.
				_listDataSource.SetData(_listData);
				GenerateDisclaimersHTML(data.AvailableInvestmentsPerformanceDisclaimers?.ToList());
				_dataUpdated.OnNext(Unit.Default);
				LocalLogger.Log(TAG, nameof(InitializeCategoryList), "END", "Data mapped.  Will notify UI that loading has stopped & new data is available...");
			}
			catch (Exception)
			{
				UpdateViewState(0);
				UpdateInvestmentCount(0);
			}

			// Outside the try, so the counter is lowered on both the mapped and the failed path.
			ToggleLoadingState(false);
		}

		//================================================
		// Handle User Interactions - Investment List View
		//================================================
		private void HandleInvestmentTap(Investment investment)
		{
			// Null taps are ignored; otherwise the investment Id travels as the navigation extra.
			if (investment != null)
				FireNavEvent(NavigationDestinations.InvestmentsDetail, investment.Id);
		}

		private void HandleHeaderTap(AssetTopCategory topCategoryType)
		{
			// Categories without a case map to an empty string, which is still pushed to
			// ShowPopover.
			string popoverToDisplay = GetHtmlForTopCategoryHeader(topCategoryType);
			_showPopover.OnNext(popoverToDisplay);
		}

		private static string GetHtmlForTopCategoryHeader(AssetTopCategory topCategoryType)
		{

			switch (topCategoryType)
			{
				case AssetTopCategory.Balanced:
					return HtmlStrings.AssetAllocations_Balanced_Popover;
				case AssetTopCategory.Bond:
					return HtmlStrings.AssetAllocations_Bond_Popover;
				case AssetTopCategory.Capitalpreservation:
					return HtmlStrings.AssetAllocations_CapitalPreservation_Popover;
				case AssetTopCategory.Other:
					return HtmlStrings.AssetAllocations_Other_Popover;
				case AssetTopCategory.Stock:
					return HtmlStrings.AssetAllocations_Stock_Popover;
				default:
					return string.Empty;
			}
		}


		private void GenerateDisclaimersHTML(List<string> disclaimers)
		{
			// Cleared first so disclaimers from an earlier load never carry over; a null list
			// leaves it empty, which OnDisclaimerLinkPressed treats as nothing to show. Two
			// disclaimers A and B give <p>A</p><br><p>B</p><br>.
			_availableInvestmentsPerformanceDisclaimersHTML = string.Empty;
			if (disclaimers == null)
				return;
			foreach (string disclaimer in disclaimers)
			{
				_availableInvestmentsPerformanceDisclaimersHTML += $"<p>{disclaimer}</p><br>";
			}
		}


		//================================================
		// Parse UI state, Publish UI state events & update UI
		//================================================

		private void UpdateViewState(int investmentCount)
		{
			// Zero or negative counts give Empty; 3 investments, for example, give Default.
			ViewState state = investmentCount > 0
							? ViewState.Default
							: ViewState.Empty;

			OnViewState(state);
		}

		private void ToggleLoadingState(bool isLoading)
		{
			if (isLoading)
			{
				_loadingEvent.Increment();
				LocalLogger.Log(TAG, nameof(ToggleLoadingState), "IsLoading?", "TRUE : Starting load state...");  // Console log
			}
			else
			{
				_loadingEvent.Decrement();
				LocalLogger.Log(TAG, nameof(ToggleLoadingState), "IsLoading?", "FALSE : Ending load state...");  // Console log
			}
		}

		/// <summary>
		/// Public entry to the same counter used by data loads, so callers must pair each start
		/// with a stop.
		/// </summary>
		public void StartLoadingIndicator()
		{
			ToggleLoadingState(true);
		}

		public void StopLoadingIndicator()
		{
			ToggleLoadingState(false);
		}

		private void UpdateInvestmentCount(int investmentCount)
		{
			// The subject replays the latest label, so a view subscribing later still shows the
			// current count.
			_investmentsCount.OnNext($"*INVESTMENTS* | {investmentCount}");
		}




		//================================================
		// Handle User Interactions - Filter View
		//================================================
		private void HandleFilterPipelineCompletion()
		{
			LocalLogger.Log(TAG, nameof(HandleFilterPipelineCompletion), EVENT, "Observable pipeline has completed...");
		}

		public void HandleDismissAction()
		{
			LocalLogger.Log(TAG, nameof(HandleDismissAction), EVENT, "Will navigate back to my investments & clear filters...");
			// Navigation fires before the reset, so filters are back to defaults for the next
			// visit to this screen.
			FireNavEvent(NavigationDestinations.AssetAllocation);
			ResetToDefaultFilters();
		}

		public void ResetToDefaultFilters()
		{
			FilterViewModel.HandleResetToDefaultFilters();
		}

		public void HandleFilterButtonPressed()
		{
			LocalLogger.Log(TAG, nameof(HandleFilterButtonPressed), EVENT, "Will fire nav event for filter screen...");
			FireNavEvent(NavigationDestinations.InvestmentListFilter);
		}

		public void OnDisclaimerLinkPressed()
		{
			if (!string.IsNullOrEmpty(_availableInvestmentsPerformanceDisclaimersHTML))
			{
				_showDislaimerPopover.OnNext(_availableInvestmentsPerformanceDisclaimersHTML);
			}
		}


		//================================================
		// Filter List
		//================================================
		public void HandleFilterText(string cleanText)
		{
			LocalLogger.Log(TAG, nameof(HandleFilterText), START, $"filter = {cleanText} - will supply to top category list mapper for filtering...");

			// Stores the text on the shared settings object that the mapping reads, then reloads.
			FilterViewModel.CurrentFundListFilterSettings.SetInvestmentNameTextFilter(cleanText);
			PullData();
		}



		private void HandleFundsListFilter(List<IFilterChip> appliedFilters)
		{
			LocalLogger.Log(TAG, nameof(HandleFundsListFilter), START, "...");
			// The chip list is not used here; the reload reads the filter settings directly.
			PullData();
		}

		private List<IFilterChip> MapSelectionsToFilterChips(AllFundsListFilter filterSelection)
		{
			LocalLogger.Log(TAG, nameof(MapSelectionsToFilterChips), START, "...");

			// Chips are added in a fixed order: category, Morningstar, then rated-only. Each is
			// added only when its own test passes, so with nothing selected the list is empty.
			List<IFilterChip> appliedFilters = new List<IFilterChip>();

			var categoryChip = new CategoryFilterChip(filterSelection.SelectedCategoriesFilter.SelectedCategories);
			if (categoryChip.ShouldDisplay)
				appliedFilters.Add(categoryChip);

			var morningstarChip = new MorningstarFilterChip(filterSelection.SelectedMorningStarFilter);
			if (morningstarChip.ShouldDisplay)
				appliedFilters.Add(morningstarChip);

			// Unlike the other two chips, this one is tested with RatedOnly rather than
			// ShouldDisplay.
			var ratedOnlyChip = new RatedOnlyFilterChip(filterSelection.SelectedMorningStarFilter);
			if (ratedOnlyChip.RatedOnly)
				appliedFilters.Add(ratedOnlyChip);

			LocalLogger.Log(TAG, nameof(MapSelectionsToFilterChips), "END", "...");
			return appliedFilters;
		}

		private Func<IObservable<AllFundsListFilter>, IObservable<List<IFilterChip>>> MapSelectionsToFilterChips()
		{
			// Lifts the per-selection mapper into an observable transform, mapping every filter
			// emission to a fresh chip list.
			return (IObservable<AllFundsListFilter> filter) => {
				return filter.Select(x =>
				{
					return MapSelectionsToFilterChips(x);
				});
			};
		}


		private ViewState DetermineViewState(List<IFilterChip> filters)
		{
			// Empty when no top category is selected, Default for one or more.
			var categories = FilterViewModel.GetSelectedFilterTopCategories();

			if (categories.Count < 1)
			{
				LocalLogger.Log(TAG, nameof(DetermineViewState), "ViewState?", "EMPTY...");
				return ViewState.Empty;
			}
			else
			{
				LocalLogger.Log(TAG, nameof(DetermineViewState), "ViewState?", "DEFAULT OK...");
				return ViewState.Default;
			}
		}

		private void OnViewState(ViewState state)
		{
			LocalLogger.Log(TAG, nameof(OnViewState), "ViewState?", $"{state}. Notifying UI...");
			_viewState.OnNext(state);
		}

		public string GetCategoryAccessibility(string categoryButtonName)
		{
			return AllFundsMapMethods.GetCategoryToggleButtonAccessibility(categoryButtonName);
		}

		private void FireAnalyticsEvent()
		{

		}

	}


}
