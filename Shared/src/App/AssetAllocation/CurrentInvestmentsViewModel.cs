/*
 * Shows the selected plan's current investments as list rows. Each ViewDidShow fetches the asset
 * allocations once, and MapMethods turns the plan into rows. Top-category rows get a press action
 * that pushes that category's popover HTML through ShowPopover. New rows go into the list data
 * source before DataUpdated fires. Loading follows a counter that is raised before each fetch and
 * lowered when it ends. Investment presses and the two buttons leave through the navigate action.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Shared.Resources.Localization;
using Shared.Source.Analytics;
using Shared.Source.Api.Veldania;
using Shared.Source.App.AssetAllocation.List;
using Shared.Source.App.Base;
using Shared.Source.Util;
using Shared.Source.Util.DevelopmentFeatureFlags;
using TopCategoryType = Shared.Source.GraphQL.AppModels.AssetAllocationsModel.AssetTopCategory;
using FundType = Shared.Source.GraphQL.AppModels.AssetAllocationsModel.FundType;

namespace Shared.Source.App.AssetAllocation
{
	/// <summary>
	/// The current investments tab of the asset allocation screen. It navigates through the
	/// action given by its screen, which forwards an id only to the investment detail.
	/// </summary>
	public class CurrentInvestmentsViewModel : IViewModel
	{
		public static string WhyMixMattersTitle => "*Why Your Mix Matters*";

		/// <summary>
		/// Read on every access, so a change to the feature flag is seen the next time the screen
		/// asks.
		/// </summary>
		public static bool ShouldDisplaySeeAllFundsButton => DevelopmentFeatureFlags.IsEnabled(FeatureFlag.MyInvestmentsSeeAllFundsButton);

		private readonly IVeldaniaRepository _veldaniaRepository;
		private readonly Action<NavigationDestinations, object?> _navigate;

		private readonly LoadingStateTracker _loadingEvent = new LoadingStateTracker();
		private readonly ListDataSource<IAssetListItem> _listDataSource = new ListDataSource<IAssetListItem>();
		/// <summary>
		/// Replays its last signal, so a view that subscribes after the rows have loaded still
		/// learns of them.
		/// </summary>
		private readonly ReplaySubject<Unit> _dataUpdated = new ReplaySubject<Unit>(1);
		/// <summary>
		/// Not replayed: only subscribers present at the time of the press see a popover.
		/// </summary>
		private readonly Subject<string> _showPopover = new Subject<string>();

		public IObservable<bool> Loading => _loadingEvent.IsLoadingObservable;
		public IListDataSource<IAssetListItem> ListData => _listDataSource;
		public IObservable<Unit> DataUpdated => _dataUpdated;
		public IObservable<string> ShowPopover => _showPopover;

		public CurrentInvestmentsViewModel(
			IVeldaniaRepository repository,
			IAnalyticsController analytics,
			Action<NavigationDestinations, object?> navigate)
		{
			_veldaniaRepository = repository;
			_navigate = navigate;
		}

		//================================================
		// IViewModel implementations
		//================================================
		public void SetUp(ISetupData? setupData = null)
		{
		}

		/// <summary>
		/// Every showing starts a new fetch, so coming back to the tab reloads the rows.
		/// </summary>
		public void ViewDidShow()
		{
			GetAssetAllocationsData();
		}

		public void TearDown()
		{
		}

		//================================================
		// API Methods
		//================================================
		/// <summary>
		/// Replaces the rows with the plan's current investments, then signals DataUpdated; on an
		/// error the rows stay as they were.
		/// </summary>
		private void GetAssetAllocationsData()
		{
			// Raised before subscribing and lowered exactly once, by either the error or the
			// completion callback. Take(1) makes completion follow the first plan, so the loading
			// state clears without waiting for the source to end.
			_loadingEvent.Increment();
			_veldaniaRepository
				.GetAssetAllocations()
				.Take(1)
				.Subscribe(plan =>
				{
					// HandleAssetPressed becomes the press action of the investment rows.
					var items = MapMethods.MapAssetsListData(plan, HandleAssetPressed).ToList();
					foreach (var topCategory in items.OfType<AssetTopCategory>())
					{
						// A missing top category counts as Other. The HTML is looked up only when
						// the row is pressed, from this per-row copy of the category.
						var category = topCategory.TopCategoryType ?? TopCategoryType.Other;
						topCategory.OnPressed = () => _showPopover.OnNext(GetHtmlForTopCategoryHeader(category));
					}
					// Rows are set before the signal below, so listeners that read ListData on
					// DataUpdated see the new rows.
					_listDataSource.SetData(items);
					_dataUpdated.OnNext(Unit.Default);
				},
				err => _loadingEvent.Decrement(),
				() => _loadingEvent.Decrement());
		}

		//================================================
		// Handle User Interactions
		//================================================
		private void HandleAssetPressed(string fundId, FundType? fundType, TopCategoryType topCategory)
		{
			// Fund types without a mapped destination give null, and pressing such a row does
			// nothing.
			var destination = MapMethods.MapAssetToNavigationDestination(fundType);
			if (destination.HasValue)
				_navigate(destination.Value, fundId);
		}

		private static string GetHtmlForTopCategoryHeader(TopCategoryType topCategoryType)
		{
			// Balanced, Bond, Capitalpreservation and Stock each have their own popover; every
			// other value, including Other, gets the Other text.
			switch (topCategoryType)
			{
				case TopCategoryType.Balanced:
					return HtmlStrings.AssetAllocations_Balanced_Popover;
				case TopCategoryType.Bond:
					return HtmlStrings.AssetAllocations_Bond_Popover;
				case TopCategoryType.Capitalpreservation:
					return HtmlStrings.AssetAllocations_CapitalPreservation_Popover;
				case TopCategoryType.Stock:
					return HtmlStrings.AssetAllocations_Stock_Popover;
				default:
					return HtmlStrings.AssetAllocations_Other_Popover;
			}
		}

		public void HandleWhyMixMattersPressed()
		{
			// This destination takes no parameter, so null is passed.
			_navigate(NavigationDestinations.WhyMixMatters, null);
		}

		public void HandleSeeAllFundsPressed()
		{
			_navigate(NavigationDestinations.AllFundsList, null);
		}

	} // CurrentInvestmentsViewModel

}
