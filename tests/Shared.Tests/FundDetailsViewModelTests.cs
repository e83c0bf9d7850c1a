/*
 * Drives FundDetailsViewModel through sign-in, setup and ViewDidShow, reading its header
 * observables and the rows of its Details list. xUnit builds a new instance for each test, so
 * every test has its own StandIn, analytics recorder and loading log, and Dispose shuts the
 * StandIn down. Open chains the steps in the order they must run: SignIn; Start (construct, record
 * Loading, SetUp with the fund id); subscribe to the first DataUpdated; ViewDidShow; wait; then
 * copy the rows. Presses on rows are checked with Published, which captures what an output stream
 * emits during the press, alongside the event names Platform has logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Shared.Resources.Localization;
using Shared.Source.Analytics;
using Shared.Source.App.AssetAllocation;
using Shared.Source.App.AssetAllocation.FundDetails;
using Shared.Source.App.Base;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.Util;
using Shared.Source.Util.Extensions;
using Xunit;
using Category = Shared.Source.GraphQL.AppModels.AssetAllocationsModel.AssetTopCategory;
using Colour = Shared.Source.App.AssetAllocation.List.AssetTopCategory.Color;
using ErrorState = Shared.Source.App.AssetAllocation.FundDetailsViewModel.ErrorState;
using Perf = Shared.Source.App.AssetAllocation.FundDetails.PerformanceData;

namespace Shared.Tests
{
	/// <summary>
	/// One fund's details over the real repository and the stand-in; Avery on plan 41001 unless a test says otherwise.
	/// </summary>
	public sealed class FundDetailsViewModelTests : IDisposable
	{
		/// <summary>
		/// Keeps only the event names, in order; parameters and user properties are dropped.
		/// </summary>
		private class Platform : IPlatformAnalytics
		{
			public readonly List<string> Events = new();
			public void LogEvent(string eventName, IDictionary<string, object> parameters) => Events.Add(eventName);
			public void SetUserProperty(string name, string value) { }
		}

		private class Branding : IBrandingHelper
		{
			public IBrand MapBrand(DashboardModel.BrandIdentifier brandIdentifier) => null!;
			public IBrand Default => null!;
		}

		/// <summary>
		/// Bounds every wait, so an output that never emits fails with a TimeoutException instead
		/// of hanging.
		/// </summary>
		private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

		private readonly StandIn _standIn = new StandIn();
		private readonly Platform _platform = new Platform();
		/// <summary>
		/// Every value of Loading since Start; one show of fund data is expected to give false,
		/// true, false.
		/// </summary>
		private readonly List<bool> _loading = new();
		private FundDetailsViewModel _vm;

		public void Dispose() => _standIn.Dispose();

		/// <summary>Opens the fund's screen and waits for its data.</summary>
		private List<IFundDetailsListItem> Open(string fundId, string user = StandIn.Avery, string password = StandIn.AveryPassword, long plan = 41001)
		{
			_standIn.SignIn(user, password, plan);
			// ToTask subscribes at once, so the DataUpdated subscription exists before
			// ViewDidShow. Made after it, an update raised during the show would be missed and the
			// wait would time out.
			var updated = Start(fundId).DataUpdated.FirstAsync().Timeout(Wait).ToTask();
			_vm.ViewDidShow();
			updated.Wait();
			// Copies Details by index from 0 to ItemCount - 1, so tests can address rows by
			// position.
			return Enumerable.Range(0, _vm.Details.ItemCount()).Select(_vm.Details.ItemAtIndex).ToList();
		}

		private FundDetailsViewModel Start(string fundId)
		{
			// Replaces _vm on each call. Loading is recorded before SetUp, so nothing it emits
			// during setup or loading is lost.
			_vm = new FundDetailsViewModel(_standIn.Repository, new Branding(), new AnalyticsController(_platform));
			_vm.Loading.Subscribe(_loading.Add);
			_vm.SetUp(new FundDetailsViewModel.SetupData { FundId = fundId });
			return _vm;
		}

		/// <summary>
		/// The first value a new subscription receives, waited for up to Wait.
		/// </summary>
		private static T Latest<T>(IObservable<T> source) => source.FirstAsync().Timeout(Wait).Wait();

		/// <summary>The values the action publishes on the source.</summary>
		private static List<T> Published<T>(IObservable<T> source, Action action)
		{
			var values = new List<T>();
			// The subscription lives only while the action runs, so only values emitted during the
			// press are returned; anything published later is lost.
			using (source.Subscribe(values.Add))
			{
				action();
			}
			return values;
		}

		/// <summary>
		/// Flattens the performance items into one string for prefix and substring checks. A title
		/// stays as it is, a percent becomes title=percent, and anything else becomes "-", all
		/// joined with "|". For example, title T followed by percent P at 17.20% gives
		/// "T|P=17.20%|…".
		/// </summary>
		private static string Texts(List<Perf.IPerformanceItem> items) => string.Join("|", items.Select(x => x switch
		{
			Perf.PerformanceTitle t => t.Title,
			Perf.PerformancePercent p => p.Title + "=" + p.Percent.String,
			_ => "-",
		}));

		[Fact]
		public void HeldFund_ShowsHeaderAndRowsInOrder()
		{
			// F04 is held in plan 41001, so the ownership row shows balance, share of portfolio
			// and balance date, but no price.
			var rows = Open("F04");

			Assert.Equal("LCGRX", Latest(_vm.Ticker));
			var name = Latest(_vm.FundNameData);
			Assert.Equal(("Large Cap Growth Fund", FundName.FundOwnershipType.Owned), (name.Name, name.OwnershipType));
			var own = Latest(_vm.OwnershipData);
			Assert.Equal((true, "$7,120.55", "9.83%", "06/30/2025", null), (own.ShowOwnershipRow, own.Balance, own.PercentPortfolio, own.BalanceDate, own.Price));
			var categories = Latest(_vm.CategoriesData);
			Assert.Equal(("STOCK", "U.S. STOCK", Colour.Noble), (categories.TopCategoryName, categories.SubCategoryName, categories.Color));
			// The row order for a held fund that is not a model; the casts below rely on these
			// positions.
			Assert.Equal(new[] { typeof(MorningStarRow), typeof(BenchmarkRow), typeof(FundDescription), typeof(SharesRow), typeof(PriceRow),
				typeof(ExpenseRatioRow), typeof(Perf), typeof(LinksRow) }, rows.Select(x => x.GetType()));
			Assert.Equal(4, ((MorningStarRow)rows[0]).Rating);
			Assert.Equal(("$67.40", "06/30/2025"), (((PriceRow)rows[4]).Price.String, ((PriceRow)rows[4]).Date));
			Assert.Equal("0.580%", ((ExpenseRatioRow)rows[5]).Value.String);
			var performance = (Perf)rows[6];
			Assert.StartsWith($"{LocalizedStrings.FundDetails_Performance_TotalReturnsNav}|{LocalizedStrings.FundDetails_Performance_Past3Months}=17.20%|", Texts(performance.QuarterPerformanceItems));
			Assert.StartsWith($"{LocalizedStrings.FundDetails_Performance_TotalReturnsNav}|{LocalizedStrings.FundDetails_Performance_Past1Month}=3.02%|", Texts(performance.MonthPerformanceItems));
			Assert.Equal(new[] { false, true, false }, _loading);
		}

		[Fact]
		public void FundNotHeld_ShowsThePriceAndItsDisclaimers()
		{
			var rows = Open("F01");

			Assert.Equal(FundName.FundOwnershipType.NotOwned, Latest(_vm.FundNameData).OwnershipType);
			var own = Latest(_vm.OwnershipData);
			Assert.Equal((true, "$24.36", "06/30/2025", null), (own.ShowOwnershipRow, own.Price, own.PriceDate, own.Balance));
			// A fund not held has no shares or benchmark row. Its PriceRow carries no date, the
			// price date appearing on the ownership row instead, and the disclaimers row comes
			// last.
			Assert.DoesNotContain(rows, x => x is SharesRow || x is BenchmarkRow);
			Assert.Null(rows.OfType<PriceRow>().Single().Date);
			Assert.Equal(new[] { "The target date is the approximate year an investor plans to retire." }, ((DisclaimersRow)rows.Last()).Disclaimers);
		}

		[Fact]
		public void ModelFund_ShowsItsMixAndRebalanceDates()
		{
			var rows = Open("F02");

			var chart = rows.OfType<ModelRingChart>().Single();
			// Reads the chart's categories by index, keeping their order.
			var mix = Enumerable.Range(0, chart.AssetTopCategories.ItemCount()).Select(chart.AssetTopCategories.ItemAtIndex);
			Assert.Equal(new[] { (Category.Stock, "50.00%", 50m), (Category.Bond, "40.00%", 40m), (Category.Capitalpreservation, "10.00%", 10m) },
				mix.Select(x => (x.TopCategoryType.Value, x.PercentValue, x.ChartData)));
			// The rebalance row is expected directly after the ring chart; this lookup depends on
			// that adjacency.
			var rebalance = (ModelRebalanceRow)rows[rows.IndexOf(chart) + 1];
			Assert.Equal(("06/30/2025", "09/30/2025"), (rebalance.LastRebalanceDate, rebalance.NextRebalanceDate));
			// A model fund shows its mix instead of price, expense ratio and performance rows.
			Assert.DoesNotContain(rows, x => x is PriceRow || x is ExpenseRatioRow || x is Perf);
		}

		[Fact]
		public void ModelFundNotHeld_HidesTheOwnershipRow()
		{
			// F14 is a model fund in plan 63003 that the account does not hold, and its ownership
			// row is hidden entirely.
			Open("F14", plan: 63003);

			Assert.Equal(FundName.FundOwnershipType.NotOwned, Latest(_vm.FundNameData).OwnershipType);
			Assert.False(Latest(_vm.OwnershipData).ShowOwnershipRow);
		}

		[Fact]
		public void RebalanceDateOf1January1900_ShowsNotAvailable()
		{
			// The last rebalance date of this fund is shown as NotAvailable, while the next date
			// is formatted as usual.
			var rebalance = Open("F14", plan: 63003).OfType<ModelRebalanceRow>().Single();

			Assert.Equal((LocalizedStrings.NotAvailable, "09/30/2025"), (rebalance.LastRebalanceDate, rebalance.NextRebalanceDate));
		}

		[Fact]
		public void CompanyStock_ShowsThe52WeekHighAndLow()
		{
			// F11 in plan 41001 is company stock: price, 52-week high and low, and the as-of label
			// followed by its date.
			var row = Open("F11").OfType<CompanyStockPriceRow>().Single();

			Assert.Equal(("$48.25", "$52.10", "$38.75"), (row.Price.String, row.HighValue.String, row.LowValue.String));
			Assert.Equal(LocalizedStrings.FundDetails_FiftyTwoWeekHighLowAsOfDate + " 06/30/2025", row.AsOfDate);

			// Without a company stock entry in its performance, the price shows and the range is not available.
			row = Open("F15", plan: 52002).OfType<CompanyStockPriceRow>().Single();
			// Open has run a second time here: it signed in again on plan 52002, replaced _vm and
			// kept adding to _loading, which this test does not check. With no high value,
			// HighPriceHasValue is false and the high reads NotAvailable, yet the price still
			// formats.
			Assert.Equal(("$31.40", false, LocalizedStrings.NotAvailable), (row.Price.String, row.HighPriceHasValue, row.HighValue.String));
		}

		[Fact]
		public void MoneyMarket_ShowsThe7DayYield()
		{
			// The yield entry uses the format string with its as-of date, and the quarter and
			// month lists each carry their own date and rate.
			var performance = Open("F10").OfType<Perf>().Single();

			Assert.Contains(string.Format(LocalizedStrings.FundDetails_Performance_7DayYield, "06/30/2025") + "=4.21%", Texts(performance.QuarterPerformanceItems));
			Assert.Contains(string.Format(LocalizedStrings.FundDetails_Performance_7DayYield, "07/31/2025") + "=4.19%", Texts(performance.MonthPerformanceItems));
		}

		[Fact]
		public void LinkPresses_PublishTheFactSheetAndProspectus()
		{
			// In plan 41001 each press publishes one document address, fact sheet first, and logs
			// its own analytics event.
			var links = Open("F01").OfType<LinksRow>().Single();

			Assert.Equal(new[] { new Uri("https://docs.example.com/HZFTX/factsheet.pdf"), new Uri("https://docs.example.com/HZFTX/prospectus.pdf") },
				Published(_vm.NavigateToUrl, () => { links.OnFactSheetLinkPressed(); links.OnProspectusLinkPressed(); }));
			Assert.Equal(new[] { AnalyticsEvent.FundModelFundinfo.GetDescription(), AnalyticsEvent.FundModelProspectus.GetDescription() }, _platform.Events);
		}

		[Fact]
		public void MutualPlan_OpensTheFundInfoAndShowsThePlanDisclaimer()
		{
			// For plan 52002, mapped with BrandIdentifier Mutual on the dashboard, the fact sheet
			// press opens the fund's info page. The prospectus press shows the plan's
			// FundDisclaimer HTML instead of publishing an address.
			var links = Open("F01", StandIn.Jordan, StandIn.JordanPassword, 52002).OfType<LinksRow>().Single();

			Assert.Equal(new[] { new Uri("https://funds.example.com/HZFTX") }, Published(_vm.NavigateToUrl, links.OnFactSheetLinkPressed));
			Assert.Equal(new[] { "<p>Investment options are offered through a group annuity contract. Fund information is provided by the fund companies.</p>" },
				Published(_vm.ShowMutualDisclaimerHtmlView, links.OnProspectusLinkPressed));
			Assert.Equal(new[] { AnalyticsEvent.FundMutualFundInfo.GetDescription(), AnalyticsEvent.FundMutualPerformanceDisclosuresLink.GetDescription() }, _platform.Events);
		}

		[Fact]
		public void MorningstarAndExpenseRatioPresses_ShowTheirPopovers()
		{
			var rows = Open("F04");

			// Each press publishes its popover HTML, but only the rating press logs an analytics
			// event.
			Assert.Equal(new[] { HtmlStrings.MorningStart_Popover }, Published(_vm.ShowMorningStarPopover, rows.OfType<MorningStarRow>().Single().OnItemPressed));
			Assert.Equal(new[] { HtmlStrings.ExpenseRatio_Popover }, Published(_vm.ShowExpenseRatioPopover, rows.OfType<ExpenseRatioRow>().Single().OnInfoButtonPressed));
			Assert.Equal(new[] { AnalyticsEvent.MyInvestmentsMorningstarLink.GetDescription() }, _platform.Events);
		}

		[Fact]
		public void ModelMakeupPress_NavigatesWithTheFundId()
		{
			var chart = Open("F02").OfType<ModelRingChart>().Single();

			// The press publishes exactly one navigation, carrying the fund id as Extra. The cast
			// gives both tuples the same element types so they compare.
			var nav = Published(_vm.NavEvent, chart.OnSeeInvestmentsPressed).Single();
			Assert.Equal((NavigationDestinations.ModelMakeupList, (object)"F02"), (nav.Destination, nav.Extra));
			Assert.Equal(new[] { AnalyticsEvent.FundModelInvestments.GetDescription() }, _platform.Events);
		}

		[Fact]
		public void UnknownFund_ShowsTheNetworkErrorAndStopsLoading()
		{
			_standIn.SignIn(StandIn.Avery, StandIn.AveryPassword, 41001);
			// As in Open, the Error task is created before ViewDidShow. F99 is not a fund of the
			// plan, and its failure maps to NetworkError.
			var error = Start("F99").Error.FirstAsync().Timeout(Wait).ToTask();
			_vm.ViewDidShow();

			Assert.Equal(ErrorState.NetworkError, error.Result);
			// Loading still returns to false after the failure.
			Assert.Equal(new[] { false, true, false }, _loading);
		}

		[Fact]
		public void ShownAgain_LoadsAgain_AndUpdatesOncePerShowWhenItsFundDataArrives()
		{
			_standIn.SignIn(StandIn.Avery, StandIn.AveryPassword, 41001);
			var count = 0;
			// The ReplaySubject keeps every update, so Take(2) after the second show counts the
			// first update too and waits for just one more.
			var updates = new ReplaySubject<Unit>();
			// Kept between shows, as the Android screen keeps it from OnStart to OnStop.
			using var screen = Start("F04").DataUpdated.Do(_ => Interlocked.Increment(ref count)).Subscribe(updates);
			_vm.ViewDidShow();
			updates.Take(1).Timeout(Wait).Wait();

			// A second show reloads while the same subscription stays open.
			_vm.ViewDidShow();
			updates.Take(2).Timeout(Wait).Wait();

			// Exactly one update per show.
			Assert.Equal(2, count);
			// Each show adds a true and then a false to Loading.
			Assert.Equal(new[] { false, true, false, true, false }, _loading);
		}

		[Fact]
		public void NoServer_ShowsTheNetworkErrorAndStopsLoading()
		{
			_standIn.SignIn(StandIn.Avery, StandIn.AveryPassword, 41001);
			// Port 1 on loopback is set after sign-in has returned, so only the fund query is sent
			// there.
			_standIn.Configuration["ApiUrl"] = "http://127.0.0.1:1/graphql";
			var error = Start("F03").Error.FirstAsync().Timeout(Wait).ToTask();
			_vm.ViewDidShow();

			Assert.Equal(ErrorState.NetworkError, error.Result);
			// Waits, within Wait, for a false from Loading.
			Assert.False(Latest(_vm.Loading.Where(loading => !loading)));
		}
	}
}
