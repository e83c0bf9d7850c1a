/*
 * Drives the asset-allocation screen's view models against the real repository connected to the
 * server that StandIn runs in-process. Open selects a plan and builds AssetAllocationViewModel
 * with no-op analytics and a branding helper that wraps brand identifiers in records. It also
 * routes navigation events into a replay subject and takes the first tab as the
 * current-investments view model. Load shows that tab, waits for its first data update and reads
 * every list row, and Row renders each row kind as text so a whole list can be compared. Every
 * wait is capped at 20 seconds, and Open must run before Load or any navigation read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Shared.Resources.Localization;
using Shared.Source.Analytics;
using Shared.Source.App.AssetAllocation;
using Shared.Source.App.AssetAllocation.List;
using Shared.Source.App.Base;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.Util;
using Xunit;
using Colour = Shared.Source.App.Base.NavigationViewModel.ButtonColors;
using Dest = Shared.Source.App.Base.NavigationDestinations;
using Nav = Shared.Source.App.Base.NavigationViewModel.NavigationEventData;

namespace Shared.Tests
{
	/// <summary>
	/// The My Investments screen's view models over the real repository, signed in as Avery on the stand-in.
	/// </summary>
	public sealed class MyInvestmentsTests : IDisposable
	{
		/// <summary>
		/// Empty analytics sink, so AnalyticsController can be built without recording anything.
		/// </summary>
		private class Platform : IPlatformAnalytics
		{
			public void LogEvent(string eventName, IDictionary<string, object> parameters) { }
			public void SetUserProperty(string name, string value) { }
		}

		/// <summary>
		/// A record compares by Id, so a brand from the view model can be checked against a new
		/// Brand.
		/// </summary>
		private sealed record Brand(DashboardModel.BrandIdentifier Id) : IBrand;

		private class Branding : IBrandingHelper
		{
			public IBrand MapBrand(DashboardModel.BrandIdentifier brandIdentifier) => new Brand(brandIdentifier);
			public IBrand Default => null!;
		}

		/// <summary>
		/// A missing emission fails the test after this time instead of hanging it.
		/// </summary>
		private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own server and
		/// sign-in, which Dispose tears down.
		/// </summary>
		private readonly StandIn _standIn = new StandIn();
		/// <summary>
		/// Replaying keeps every event, so events raised by a press before FirstNav or Take
		/// subscribes are still read.
		/// </summary>
		private readonly ReplaySubject<Nav> _nav = new ReplaySubject<Nav>();
		private AssetAllocationViewModel _vm;
		private CurrentInvestmentsViewModel _current;

		public MyInvestmentsTests() => _standIn.SignIn(StandIn.Avery, StandIn.AveryPassword, 41001);

		public void Dispose() => _standIn.Dispose();

		private void Open(long planIid = 41001)
		{
			// Replaces the plan chosen at sign-in before the view model is built.
			_standIn.Repository.SetSelectedPlanIid(planIid);
			_vm = new AssetAllocationViewModel(_standIn.Repository, new Branding(), new AnalyticsController(new Platform()));
			_vm.NavEvent.Subscribe(_nav);
			// The cast throws if the first tab is of another type.
			_current = (CurrentInvestmentsViewModel)_vm.TabViewModels[0];
		}

		private List<IAssetListItem> Load()
		{
			_current.ViewDidShow();
			// The list is read only after the first DataUpdated, then each row is fetched by index
			// up to ItemCount.
			_current.DataUpdated.FirstAsync().Timeout(Wait).Wait();
			return Enumerable.Range(0, _current.ListData.ItemCount()).Select(_current.ListData.ItemAtIndex).ToList();
		}

		private Nav FirstNav() => _nav.FirstAsync().Timeout(Wait).Wait();

		/// <summary>
		/// Rows of any other type fall back to ToString.
		/// </summary>
		private static string Row(IAssetListItem item) => item switch
		{
			AssetTopCategory x => $"{x.LongName} {x.PercentValue} {x.CategoryColor}",
			AssetSubCategory x => $"- {x.CategoryName}",
			Asset x => $"-- {x.Name} {x.Balance}",
			AssetDisclaimer x => $"* {x.DisclaimerText}",
			_ => item.ToString()
		};

		[Fact]
		public void List_ShowsEachTopCategoryWithItsSubcategoriesAndFunds_AndTheBalancedDisclaimer()
		{
			Open();

			// Each category is followed by its subcategories, each with its funds; only the
			// Balanced category carries a disclaimer row after its funds.
			Assert.Equal(new[]
			{
				"Balanced 29.62% Sky", "- Target Risk", "-- Steady Growth Model Portfolio $21,450.00",
				"* " + LocalizedStrings.AssetAllocation_TopCategoryDisclaimer_Balanced,
				"Stock 36.41% Noble", "- U.S. Stock", "-- Broad Market Index Fund $15,230.40", "-- Large Cap Growth Fund $7,120.55",
				"- International Stock", "-- International Equity Fund $4,015.10",
				"Bond 11.43% Iris", "- U.S. Bond", "-- Core Bond Index Fund $6,300.00", "- High Yield Bond", "-- High Income Bond Fund $1,980.25",
				"Capital Preservation 5.77% Coral", "- Stable Value", "-- Stable Value Fund $3,050.00",
				"- Money Market", "-- Government Money Market Fund $1,125.75",
				"Other 16.78% Berry", "- Company Stock", "-- Harbor Lane Company Stock $9,650.00",
				"- Brokerage Account", "-- Self-Directed Brokerage Account $2,500.00"
			}, Load().Select(Row));
		}

		[Fact]
		public void FundPress_GivesInvestmentsDetailWithTheId_AndAFundOfAnotherTypeDoesNothing()
		{
			Open();
			var funds = Load().OfType<Asset>().ToList();

			// This fund is pressed first, yet the first event must carry F02 from the next press,
			// so pressing a fund of this type raises no navigation.
			funds.Single(x => x.Name == "Harbor Lane Company Stock").OnItemPressed();
			funds.Single(x => x.Name == "Steady Growth Model Portfolio").OnItemPressed();

			var nav = FirstNav();
			Assert.Equal((Dest.InvestmentsDetail, (object)"F02"), (nav.Destination, nav.Extra));
		}

		[Fact]
		public void TopCategoryPress_ShowsItsCategoryPopover()
		{
			Open();
			var popovers = new List<string>();
			// The popover arrives during OnPressed, and the exact one-item list proves it is shown
			// once.
			_current.ShowPopover.Subscribe(popovers.Add);

			Load().OfType<AssetTopCategory>().Single(x => x.LongName == "Bond").OnPressed();

			Assert.Equal(new[] { HtmlStrings.AssetAllocations_Bond_Popover }, popovers);
		}

		[Fact]
		public void WhyMixMattersAndSeeAllFunds_GoToTheirScreens()
		{
			Open();

			Assert.True(CurrentInvestmentsViewModel.ShouldDisplaySeeAllFundsButton);
			_current.HandleWhyMixMattersPressed();
			_current.HandleSeeAllFundsPressed();

			// Both events are collected in the order the presses raised them, with no extra data.
			var navs = _nav.Take(2).ToList().Timeout(Wait).Wait();
			Assert.Equal(new[] { (Dest.WhyMixMatters, (object)null), (Dest.AllFundsList, null) }, navs.Select(x => (x.Destination, x.Extra)));
		}

		[Fact]
		public void PartnerBrand_IsTheSelectedPlansBrand()
		{
			Open(52002);

			Assert.Equal(new Brand(DashboardModel.BrandIdentifier.Mutual), _vm.PartnerBrand.FirstAsync().Timeout(Wait).Wait());
		}

		[Fact]
		public void Close_GivesDashboard()
		{
			Open();

			_vm.HandleCloseButtonPressed();

			Assert.Equal(Dest.Dashboard, FirstNav().Destination);
		}

		[Theory]
		[InlineData(41001, Dest.RetirementOutlookSalaryGate)]
		[InlineData(52002, Dest.FinancialLiteracy)]
		public void Planning_GivesTheSalaryGateOnlyWhenThePlanShowsRetirementOutlook(long planIid, Dest expected)
		{
			Open(planIid);

			_vm.HandlePlanningButtonPressed();

			Assert.Equal(expected, FirstNav().Destination);
		}

		[Theory]
		[InlineData("close", 41001, Colour.Blue, Colour.Grey, Colour.Grey)]
		[InlineData("investments", 41001, Colour.Grey, Colour.Blue, Colour.Grey)]
		[InlineData("planning", 41001, Colour.Grey, Colour.Grey, Colour.Blue)]
		[InlineData("planning", 52002, Colour.Grey, Colour.Grey, Colour.Blue)]
		[InlineData("whyMixMatters", 41001, Colour.Grey, Colour.Grey, Colour.Grey)]
		public void TabColours_FollowTheDestination(string press, long planIid, Colour dashboard, Colour investments, Colour planning)
		{
			Open(planIid);
			// Zip pairs the nth value of each colour stream, and Skip(1) drops the triple present
			// on opening so FirstAsync takes the one after the press. Replay with Connect
			// subscribes before the press so that triple is not lost.
			var colours = Observable.Zip(_vm.DashboardButtonColor, _vm.InvestmentsButtonColor, _vm.PlanningButtonColor)
				.Skip(1).FirstAsync().Timeout(Wait).Replay();
			colours.Connect();

			Action action = press switch
			{
				"close" => _vm.HandleCloseButtonPressed,
				"investments" => _vm.HandleInvestmentsButtonPressed,
				"planning" => _vm.HandlePlanningButtonPressed,
				_ => _current.HandleWhyMixMattersPressed
			};
			// The default branch presses Why Mix Matters, which should leave all three buttons
			// grey.
			action();

			Assert.Equal(new[] { dashboard, investments, planning }, colours.Wait());
		}
	}
}
