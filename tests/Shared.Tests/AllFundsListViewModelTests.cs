using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Shared.Resources.Localization;
using Shared.Source.Analytics;
using Shared.Source.App.AssetAllocation;
using Shared.Source.App.AssetAllocation.AllFundsList;
using Shared.Source.App.AssetAllocation.AllFundsList.Filter;
using Shared.Source.App.AssetAllocation.AllFundsList.Filter.Chips;
using Shared.Source.App.Base;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.Util;
using Shared.Source.Util.Extensions;
using Xunit;
using Category = Shared.Source.GraphQL.AppModels.AllInvestmentsModel.AssetTopCategory;
using Column = Shared.Source.App.AssetAllocation.AllFundsList.TopCategory.ColumnType;
using State = Shared.Source.App.AssetAllocation.AllFundsListViewModel.ViewState;

namespace Shared.Tests
{
	/// <summary>
	/// The all-investments view models over the real repository, signed in as Avery on plan 41001 of the stand-in.
	/// </summary>
	public sealed class AllFundsListViewModelTests : IDisposable
	{
		/// <summary>
		/// Records every logged event with its parameters and ignores user properties.
		/// </summary>
		private class Platform : IPlatformAnalytics
		{
			public readonly List<(string Name, IDictionary<string, object> Parameters)> Events = new();
			public void LogEvent(string eventName, IDictionary<string, object> parameters) => Events.Add((eventName, parameters));
			public void SetUserProperty(string name, string value) { }
		}

		/// <summary>
		/// Returns null for every brand lookup.
		/// </summary>
		private class Branding : IBrandingHelper
		{
			public IBrand MapBrand(DashboardModel.BrandIdentifier brandIdentifier) => null!;
			public IBrand Default => null!;
		}

		/// <summary>
		/// Every fund id on the plan in list order, as shown with the default filters.
		/// </summary>
		private const string AllFunds = "F01,F02,F03,F04,F05,F06,F07,F08,F09,F10,F11,F12,F13";

		private readonly StandIn _standIn = new StandIn();
		private readonly Platform _platform = new Platform();
		private readonly AllFundsListViewModel _vm;
		private readonly InvestmentListFilterViewModel _filter;
		/// <summary>
		/// Every navigation event the list view model sends, in order.
		/// </summary>
		private readonly List<NavigationViewModel.NavigationEventData> _nav = new();
		/// <summary>
		/// Each chip list published by UpdateFilterChips, once a test has subscribed.
		/// </summary>
		private readonly List<List<IFilterChip>> _chips = new();

		public AllFundsListViewModelTests()
		{
			_standIn.SignIn(StandIn.Avery, StandIn.AveryPassword, 41001);
			var analytics = new AnalyticsController(_platform);
			_filter = new InvestmentListFilterViewModel(analytics);
			_vm = new AllFundsListViewModel(new Branding(), _standIn.Repository, analytics, _filter);
			_vm.NavEvent.Subscribe(_nav.Add);
		}

		public void Dispose() => _standIn.Dispose();

		/// <summary>Runs the action and waits until the load it starts has turned Loading off again.</summary>
		private void Load(Action action)
		{
			// The task is set up before the action runs, so a load that starts and ends inside the
			// action is still seen. SkipWhile drops false values until Loading turns true, then
			// FirstAsync waits for it to turn false again. Waiting fails after 20 s.
			var done = _vm.Loading.SkipWhile(x => !x).FirstAsync(x => !x).Timeout(TimeSpan.FromSeconds(20)).ToTask();
			action();
			done.Wait();
		}

		/// <summary>
		/// First value the stream gives. For a stream that replays its latest value, that is the
		/// current one. Fails after 5 s.
		/// </summary>
		private static T Latest<T>(IObservable<T> source) => source.FirstAsync().Timeout(TimeSpan.FromSeconds(5)).Wait();

		/// <summary>
		/// Reads the list's categories through the ListData accessors, in index order.
		/// </summary>
		private List<TopCategory> Categories => Enumerable.Range(0, _vm.ListData.ItemCount()).Select(_vm.ListData.ItemAtIndex).ToList();

		private TopCategory Stock => Categories.Single(x => x.Category == Category.Stock);

		private string Ids(IEnumerable<TopCategory> categories) => string.Join(",", categories.SelectMany(x => x.Investments).Select(x => x.Id));

		/// <summary>
		/// Checks the fund ids, the count text and the list state together.
		/// </summary>
		private void Shows(string ids, int count, State state)
		{
			Assert.Equal(ids, Ids(Categories));
			Assert.Equal($"*INVESTMENTS* | {count}", Latest(_vm.InvestmentsCount));
			Assert.Equal(state, Latest(_vm.ListState));
		}

		/// <summary>
		/// Subscribes to chips first so the apply's publication is recorded. It then switches off
		/// stock and other, picks four stars and up without unrated funds, applies, and waits for
		/// the reload.
		/// </summary>
		private void ApplyStockAndOtherOffFourStarsRatedOnly()
		{
			_vm.UpdateFilterChips.Subscribe(_chips.Add);
			_filter.ApplyCategoryFilterSelection(Category.Stock, false);
			_filter.ApplyCategoryFilterSelection(Category.Other, false);
			_filter.HandleMorningStarFilterSelection(MorningStarFilterSelection.FourStarsAndUp, false);
			Load(_filter.HandleApplyFilterButtonTap);
		}

		/// <summary>
		/// Header state as (selected background, down chevron, up chevron).
		/// </summary>
		private static (bool Selected, bool Down, bool Up) Chevrons(TopCategory.Header header) =>
			(Latest(header.ShowSelectedBackground), Latest(header.ShowDownChevron), Latest(header.ShowUpChevron));

		[Fact]
		public void ViewDidShow_ListsTheFundsByCategoryWithTheirCount()
		{
			var loading = new List<bool>();
			_vm.Loading.Subscribe(loading.Add);

			Load(_vm.ViewDidShow);

			Assert.Equal(new[] { Category.Balanced, Category.Stock, Category.Bond, Category.Capitalpreservation, Category.Other }, Categories.Select(x => x.Category));
			Assert.All(Categories.SelectMany(x => x.SubCategories), x => Assert.True(x.HasInvestments));
			Shows(AllFunds, 13, State.Default);
			// Loading reads false when subscribed, true while the load runs, then false again.
			Assert.Equal(new[] { false, true, false }, loading);
		}

		[Fact]
		public void NothingMatching_ShowsEmptyAndZero()
		{
			Load(() => _vm.HandleFilterText("no such fund"));

			Shows("", 0, State.Empty);
		}

		[Fact]
		public void ApiError_ShowsEmptyAndZero()
		{
			_standIn.Repository.SetSelectedPlanIid(99999);

			Load(_vm.ViewDidShow);

			Assert.Equal("*INVESTMENTS* | 0", Latest(_vm.InvestmentsCount));
			Assert.Equal(State.Empty, Latest(_vm.ListState));
		}

		[Fact]
		public void Search_KeepsNamesContainingTheTrimmedTextInAnyCase_WithTheOtherFilters()
		{
			// Search text is trimmed and its case ignored, so "  Bond " keeps F06 and F07.
			Load(() => _vm.HandleFilterText("  Bond "));
			Shows("F06,F07", 2, State.Default);

			// The star choice is made without applying, yet the next search already filters by it.
			// A search therefore uses the filter view model's current settings.
			_filter.HandleMorningStarFilterSelection(MorningStarFilterSelection.FourStarsAndUp, false);
			Load(() => _vm.HandleFilterText("BOND"));
			Shows("F06", 1, State.Default);
		}

		[Fact]
		public void ApplyFilter_RefiltersTheListAndPublishesTheChips()
		{
			ApplyStockAndOtherOffFourStarsRatedOnly();

			// After the apply only F01 and F06 remain. One chip list is published, with the
			// category, star and rated-only chips in that order, and the category chip counts the
			// three categories left on.
			Shows("F01,F06", 2, State.Default);
			var chips = _chips.Single();
			Assert.Equal(new[] { FilterChipType.Category, FilterChipType.MorningStar, FilterChipType.Unrated }, chips.Select(x => x.Type));
			Assert.Equal("3 Categories", ((CategoryFilterChip)chips[0]).FilterChipText);
			Assert.Equal(MorningStarFilterSelection.FourStarsAndUp, ((MorningstarFilterChip)chips[1]).FilterSelection.Type);
		}

		[Fact]
		public void ChipRemovals_ResetTheirFilterEach_UntilTheDefaultsAreBack()
		{
			ApplyStockAndOtherOffFourStarsRatedOnly();

			// Each reset passed true reloads the list and republishes the chips without the one
			// reset. The funds come back step by step until all thirteen show.
			Load(() => _filter.ResetCategoryFilters(true));
			Assert.Equal(new[] { FilterChipType.MorningStar, FilterChipType.Unrated }, _chips.Last().Select(x => x.Type));
			Shows("F01,F03,F04,F06", 4, State.Default);

			Load(() => _filter.ResetMorningStarRadioFilter(true));
			Assert.Equal(new[] { FilterChipType.Unrated }, _chips.Last().Select(x => x.Type));
			Shows("F01,F03,F04,F05,F06,F07,F12", 7, State.Default);

			Load(() => _filter.ResetMorningStarRatedOnlyFilter(true));
			Assert.Empty(_chips.Last());
			Shows(AllFunds, 13, State.Default);
		}

		[Fact]
		public void ResetToDefaultFilters_ClearsEveryFilterAndTheSearch()
		{
			ApplyStockAndOtherOffFourStarsRatedOnly();
			// A search combines with the applied filters, and resetting to defaults clears both.
			Load(() => _vm.HandleFilterText("index"));
			Shows("F06", 1, State.Default);

			Load(_filter.HandleResetToDefaultFilters);

			Assert.Empty(_chips.Last());
			Shows(AllFunds, 13, State.Default);
		}

		[Fact]
		public void Cancel_PublishesNothingAndFiresFilterCancel()
		{
			_vm.UpdateFilterChips.Subscribe(_chips.Add);
			_filter.ApplyCategoryFilterSelection(Category.Bond, false);

			// Cancelling publishes no chips and logs exactly one cancel event.
			_filter.HandleCancelFilterButtonTap();

			Assert.Empty(_chips);
			var (name, parameters) = _platform.Events.Single();
			Assert.Equal(AnalyticsEvent.FilterCancel.GetDescription(), name);
			Assert.Equal(EventParameter.Value.Cancel.GetDescription(), parameters[EventParameter.Name.FilterCancel.GetDescription()]);
		}

		[Fact]
		public void Apply_FiresApplyFilterWithTheValuesChangedSinceTheLastApply()
		{
			// The cancel logs the first event, skipped below. The first apply logs only the values
			// that differ from the last applied settings: stock off, four stars on, unrated off.
			// The second apply changes nothing and logs an empty parameter set.
			_filter.ApplyCategoryFilterSelection(Category.Stock, true);
			_filter.HandleCancelFilterButtonTap();
			_filter.ApplyCategoryFilterSelection(Category.Stock, false);
			_filter.HandleMorningStarFilterSelection(MorningStarFilterSelection.FourStarsAndUp, false);
			_filter.HandleApplyFilterButtonTap();
			_filter.HandleApplyFilterButtonTap();

			var applies = _platform.Events.Skip(1).ToList();
			Assert.All(applies, x => Assert.Equal(AnalyticsEvent.ApplyFilter.GetDescription(), x.Name));
			Assert.Equal(new Dictionary<string, object>
			{
				[EventParameter.Name.FilterStockFunds.GetDescription()] = "False",
				[EventParameter.Name.Filter4Stars.GetDescription()] = "True",
				[EventParameter.Name.FilterUnratedfunds.GetDescription()] = "False",
			}, applies[0].Parameters);
			Assert.Empty(applies[1].Parameters);
		}

		[Fact]
		public void InfoButtons_PushTheirHtml()
		{
			var html = new List<string>();
			_filter.ShowPopover.Subscribe(html.Add);

			// Taps every info button type in enum order, which pushes the five category popovers
			// and then the star-rating one.
			foreach (var type in Enum.GetValues<InvestmentFilterInfoButtonType>())
				_filter.HandleInfoButtonTap(type);

			Assert.Equal(new[]
			{
				HtmlStrings.AssetAllocations_Balanced_Popover, HtmlStrings.AssetAllocations_Stock_Popover, HtmlStrings.AssetAllocations_Bond_Popover,
				HtmlStrings.AssetAllocations_CapitalPreservation_Popover, HtmlStrings.AssetAllocations_Other_Popover, HtmlStrings.MorningStart_Popover
			}, html);
		}

		[Fact]
		public void CategoryHeaderPress_PushesItsCategoryHtml()
		{
			Load(_vm.ViewDidShow);
			var html = new List<string>();
			_vm.ShowPopover.Subscribe(html.Add);

			Categories.Single(x => x.Category == Category.Capitalpreservation).OnCategoryPressed();

			Assert.Equal(new[] { HtmlStrings.AssetAllocations_CapitalPreservation_Popover }, html);
		}

		[Fact]
		public void DisclosuresLink_PushesThePlansDisclaimersAsHtml_AndNothingForAPlanWithout()
		{
			var html = new List<string>();
			_vm.ShowDisclaimerHtmlView.Subscribe(html.Add);
			Load(_vm.ViewDidShow);

			// The plan's disclaimers are pushed as HTML paragraphs, each followed by a line break.
			_vm.OnDisclaimerLinkPressed();
			Assert.Equal(new[] { "<p>Past performance does not guarantee future results.</p><br><p>Returns for periods over one year are annualized.</p><br>" }, html);

			// A plan with funds but no disclaimers pushes nothing more, so the list still holds
			// one entry.
			_standIn.Repository.SetSelectedPlanIid(63003);
			Load(_vm.ViewDidShow);
			Shows("F14,F03,F06,F09", 4, State.Default);
			_vm.OnDisclaimerLinkPressed();
			Assert.Single(html);
		}

		[Fact]
		public void InvestmentPress_NavigatesToItsDetails_OnlyWhenTappable()
		{
			Load(_vm.ViewDidShow);
			var investments = Categories.SelectMany(x => x.Investments).ToList();

			// F11 is tappable and navigates with its id as the extra. F13 is not tappable, so it
			// sends nothing and shows no chevron.
			investments.Single(x => x.Id == "F11").OnItemPressed();
			var brokerage = investments.Single(x => x.Id == "F13");
			brokerage.OnItemPressed();

			var nav = _nav.Single();
			Assert.Equal((NavigationDestinations.InvestmentsDetail, (object)"F11"), (nav.Destination, nav.Extra));
			Assert.False(brokerage.ShouldShowChevron);
		}

		[Fact]
		public void Dismiss_NavigatesToMyInvestmentsAndResetsTheFilters()
		{
			// Filters are changed without applying. Dismissing navigates back and restores all
			// five categories, any rating with unrated funds, and an empty search text.
			_filter.ApplyCategoryFilterSelection(Category.Bond, false);
			_filter.HandleMorningStarFilterSelection(MorningStarFilterSelection.FiveStars, false);
			_filter.CurrentFundListFilterSettings.SetInvestmentNameTextFilter("index");

			_vm.HandleDismissAction();

			Assert.Equal(NavigationDestinations.AssetAllocation, _nav.Single().Destination);
			Assert.Equal(5, _filter.GetSelectedFilterTopCategories().Count);
			Assert.Equal((MorningStarFilterSelection.AnyRating, true), (_filter.GetMorningStarFilter().Type, _filter.GetMorningStarFilter().IncludeUnrated));
			Assert.Equal("", _filter.CurrentFundListFilterSettings.InvestmentNameTextFilter.Text);
		}

		[Fact]
		public void HeaderPressedTwice_SortsTheCategoryDownThenUp_AndRedrawsTheList()
		{
			Load(_vm.ViewDidShow);
			var redraws = 0;
			// Skip(1) leaves out the first value, so two header presses count as two redraws.
			_vm.DataUpdated.Skip(1).Subscribe(_ => redraws++);

			// The first press on a column sorts that category down, which moves F04 ahead of F03
			// among the stock funds. The header shows as selected with a down chevron, while the
			// other columns stay clear.
			Stock.OnHeaderPressed(Column.ExpenseRatio);
			Assert.Equal(AllFunds.Replace("F03,F04", "F04,F03"), Ids(Categories));
			Assert.Equal((true, true, false), Chevrons(Stock.ExpenseRatio));
			Assert.Equal((false, false, false), Chevrons(Stock.ReturnYtd));

			// A second press turns the sort up and brings back the original order.
			Stock.OnHeaderPressed(Column.ExpenseRatio);
			Assert.Equal(AllFunds, Ids(Categories));
			Assert.Equal((true, false, true), Chevrons(Stock.ExpenseRatio));
			Assert.Equal(2, redraws);
		}

		[Fact]
		public void HeaderPress_ClearsTheOtherColumn_AndStartsDown()
		{
			Load(_vm.ViewDidShow);
			Stock.OnHeaderPressed(Column.ExpenseRatio);
			Stock.OnHeaderPressed(Column.ExpenseRatio);

			// Pressing another column clears the first and starts the new one down. Going back to
			// the first column starts it down again rather than carrying on from up.
			Stock.OnHeaderPressed(Column.ReturnYtd);
			Assert.Equal((false, false, false), Chevrons(Stock.ExpenseRatio));
			Assert.Equal((true, true, false), Chevrons(Stock.ReturnYtd));

			Stock.OnHeaderPressed(Column.ExpenseRatio);
			Assert.Equal((true, true, false), Chevrons(Stock.ExpenseRatio));
		}

		[Fact]
		public void Sort_PutsFundsWithoutAValueLast_InBothDirections()
		{
			Load(_vm.ViewDidShow);

			// The order is the same after both presses, so funds without a value for this column
			// stay at the end whichever way the rest are sorted.
			Stock.OnHeaderPressed(Column.Return10Year);
			Assert.Equal("F03,F04,F05", Ids(new[] { Stock }));
			Stock.OnHeaderPressed(Column.Return10Year);
			Assert.Equal("F03,F04,F05", Ids(new[] { Stock }));
		}
	}
}
