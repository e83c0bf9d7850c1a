/*
 * Drives the all-funds list screen through a scripted Device and checks what it shows. The
 * constructor signs in and opens the list. Each test then sends text commands through _device.Run
 * and reads views back by id name through _device.Engine.FindViews. Until gives work the screen
 * finishes later time to complete by running the main loop in 50 ms steps.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidApp.Source.App;
using AndroidApp.Source.App.AssetAllocation;
using AndroidX.AppCompat.Widget;
using Shared.Resources.Localization;
using Shared.Source.App.AssetAllocation;
using Xunit;

namespace AndroidApp.Tests
{
	public class AllFundsListTests
	{
		private const string CategoryName = "all_funds_list_top_category_name_text_view";
		private const string InvestmentName = "all_funds_list_investment_name_text_view";
		/// <summary>
		/// xUnit builds a new instance for each Fact, so every test starts on a fresh device with
		/// the list already open and no filters, sort or search carried over.
		/// </summary>
		private readonly Device _device = new();

		public AllFundsListTests()
		{
			// Each WaitFor comes before the step that needs that view, so no tap is sent before
			// the screen has shown its target.
			_device.SignIn("avery.lane", "Harbor#2025");
			_device.Run("tap investments_touch");
			_device.WaitFor("see_all_funds_button");
			_device.Run("tap see_all_funds_button");
			_device.WaitFor(InvestmentName);
		}

		[Fact]
		public void List_ShowsRowsAndCount_AndADragScrollsEveryRowAndHeaderTogether()
		{
			var investments = Texts(InvestmentName);
			// The count header carries the number of rows actually rendered, so it must match the
			// count of investment name views.
			Assert.Equal($"*INVESTMENTS* | {investments.Length}", Texts("funds_list_count").Single());
			// Top categories come in a fixed order, and only the first five category headers are
			// compared.
			Assert.Equal(new[] { "Balanced", "Stock", "Bond", "Capital Preservation", "Other" }, Texts(CategoryName).Take(5));
			Assert.Contains("U.S. STOCK", Texts("all_funds_list_sub_category_name_text_view"));
			Assert.Contains("0.04%", Texts("all_funds_list_investment_expense_ratio_text_view"));
			Assert.Contains("★★★★★", Texts("all_funds_list_investment_morningstar_rating_text_view"));
			Assert.Contains("15.12%", Texts("all_funds_list_investment_return_1_year_text_view"));

			// A drag of -200 on the list must leave every header row and every investment row's
			// column strip at ScrollX 200. That is one strip per category plus one per row, as the
			// count check below requires.
			_device.Run("swipe funds_list_recycler -200");

			var columns = _device.Engine.FindViews("all_funds_list_header_rows_scroll_view").Concat(_device.Engine.FindViews("all_funds_list_investment_columns_scroll_view")).ToList();
			Assert.Equal(Texts(CategoryName).Length + investments.Length, columns.Count);
			Assert.All(columns, column => Assert.Equal(200, column.ScrollX));
		}

		[Fact]
		public void Search_ShowsLoadingAtOnce_AndRefiltersAfterTheOneSecondPause()
		{
			var before = Texts(InvestmentName);

			// Typing shows the spinner at once but leaves the rows untouched until the pause has
			// passed. Only then does the list shrink and the spinner go away.
			_device.Run("type filtrSearchBar bond");

			Assert.Single(_device.Engine.FindViews("LoadingSpinner"));
			Assert.Equal(before, Texts(InvestmentName));
			Assert.True(Until(() => Texts(InvestmentName).Length < before.Length && _device.Engine.FindViews("LoadingSpinner").Count == 0));
			Assert.NotEmpty(Texts(InvestmentName));
			Assert.All(Texts(InvestmentName), name => Assert.Contains("Bond", name));
		}

		[Fact]
		public void Filter_ApplyRefiltersAndShowsChips_AndTappingAChipRemovesThatFilter()
		{
			_device.Run("menu filterOptionsMenuItem");
			// All five category switches start checked.
			Assert.All(new[] { "balanced", "stock", "bond", "capitalPreservation", "other" }, c => Assert.True(Switch(c + "CategoryFilterToggle").Checked));

			// Turning Stock off leaves 4 of 5 categories, hence the "4 Categories" chip. A 4-star
			// minimum with unrated funds hidden means every rating text has at least four star
			// characters.
			_device.Run("check stockCategoryFilterToggle off", "tap starRating4", "check unratedFundsToggle off", "tap apply_button");

			Assert.True(Until(() => !Texts(CategoryName).Contains("Stock")));
			Assert.Equal("4 Categories", Texts("assetCategoryFilterButton").Single());
			Assert.Single(_device.Engine.FindViews("morningStarFilterButton"));
			Assert.Single(_device.Engine.FindViews("unratedFilterButton"));
			Assert.All(Texts("all_funds_list_investment_morningstar_rating_text_view"), stars => Assert.True(stars.Length >= 4));

			// Tapping the category chip clears that filter, so Stock comes back and the chip
			// disappears.
			_device.Run("tap assetCategoryFilterButton");

			Assert.True(Until(() => Texts(CategoryName).Contains("Stock")));
			Assert.Empty(_device.Engine.FindViews("assetCategoryFilterButton"));
		}

		[Fact]
		public void Filter_Cancel_ChangesNothing()
		{
			var before = Texts(InvestmentName);

			// The 300 ms wait lets the sheet close before the rows are compared. Reopening it then
			// shows the unchecked Bond switch restored.
			_device.Run("menu filterOptionsMenuItem", "check bondCategoryFilterToggle off", "tap cancel_button", "wait 300");

			Assert.Equal(before, Texts(InvestmentName));
			_device.Run("menu filterOptionsMenuItem");
			Assert.True(Switch("bondCategoryFilterToggle").Checked);
		}

		[Fact]
		public void Filter_MatchingNothing_ShowsEmptyView_AndFilterAgainResetsAndReopensTheSheet()
		{
			_device.Run("menu filterOptionsMenuItem");
			foreach (var category in new[] { "balanced", "stock", "bond", "capitalPreservation", "other" })
				_device.Run($"check {category}CategoryFilterToggle off");
			_device.Run("tap applyButtonFooter");

			Assert.True(_device.WaitFor("emptyViewGroup"));
			Assert.Equal(AllFundsListViewModel.ErrorTitle, Texts("EmptyResultsTitle").Single());
			Assert.Empty(_device.Engine.FindViews("funds_list_recycler"));

			// Apply Again resets every switch to on and reopens the sheet. Cancelling it brings
			// the full list back in place of the empty view.
			_device.Run("tap ApplyAgainButton");

			Assert.True(Switch("stockCategoryFilterToggle").Checked);
			Assert.True(Switch("unratedFundsToggle").Checked);
			_device.Run("tap cancel_button");
			Assert.True(_device.WaitFor(InvestmentName));
			Assert.Empty(_device.Engine.FindViews("emptyViewGroup"));
		}

		[Fact]
		public void Filter_InfoLink_ShowsItsPopover()
		{
			_device.Run("menu filterOptionsMenuItem", "tap bondCategoryTitleClickableLink");

			// The popover text is compared with the HTML string as rendered to plain text, not
			// with the raw markup.
			Assert.Equal(Html.FromHtml(HtmlStrings.AssetAllocations_Bond_Popover).ToString(), Texts("message").Single());
		}

		[Fact]
		public void Sort_ColumnHeaderPress_OrdersThatCategorysRowsAndShowsTheChevron()
		{
			// The two U.S. stock rows start out not in descending one-year order, so the later
			// check proves the sort changed them. Index 1 is the Stock header, because Balanced
			// comes first.
			Assert.False(IsDescending(UsStockOneYearReturns()));

			_device.Run("tap all_funds_return_1_year_header_cell 1", "wait 200");

			Assert.True(IsDescending(UsStockOneYearReturns()));
			var stockHeader = _device.Engine.FindViews("all_funds_list_header_rows_scroll_view")[1];
			Assert.Equal(ViewStates.Visible, stockHeader.FindViewById(Resource.Id.all_funds_return_1_year_header_cell)!.FindViewById(Resource.Id.all_funds_column_down_chevron)!.Visibility);
			// Only the pressed column of the pressed category shows a chevron.
			Assert.Single(_device.Engine.FindViews("all_funds_column_down_chevron"));
		}

		/// <summary>
		/// The sticky header is drawn once however often the data is updated.
		/// </summary>
		[Fact]
		public void StickyHeader_IsDrawnOnce_AfterDataUpdates()
		{
			var before = Texts(InvestmentName);
			// Sorting and then searching update the data twice; the dump must still hold exactly
			// one sticky header marker.
			_device.Run("tap all_funds_return_1_year_header_cell 0", "type filtrSearchBar fund");
			Assert.True(Until(() => Texts(InvestmentName).Length < before.Length));

			Assert.Single(Regex.Matches(_device.Dump(), @"\[drawn over the list\]"));
		}

		[Fact]
		public void CategoryHeaderPress_ShowsItsPopover()
		{
			// Index 1 is the Stock category header, matching the Stock popover below.
			_device.Run($"tap {CategoryName} 1");

			Assert.Equal(Html.FromHtml(HtmlStrings.AssetAllocations_Stock_Popover).ToString(), Texts("message").Single());
		}

		[Fact]
		public void DisclosuresRow_OpensTheDisclaimerScreen()
		{
			_device.Run("tap all_funds_list_disclosure_link_button", "wait 200");

			Assert.IsType<FundDisclaimerActivity>(_device.Engine.CurrentActivity);
			// The toolbar title is the localized disclosures string in upper case.
			Assert.Equal(LocalizedStrings.All_Funds_Disclosures.ToUpper(), ((Toolbar)_device.Engine.FindViews("html_toolbar").Single()).Title);
			Assert.NotEmpty(Texts("html_text").Single());
		}

		[Fact]
		public void InvestmentPress_OpensFundDetails()
		{
			_device.Run($"tap {InvestmentName} 0", "wait 200");

			Assert.IsType<FundDetailsActivity>(_device.Engine.CurrentActivity);
		}

		[Fact]
		public void Close_ReturnsToTheTabHost()
		{
			_device.Run("menu home", "wait 200");

			Assert.IsType<BaseNavBarActivity>(_device.Engine.CurrentActivity);
			Assert.Single(_device.Engine.FindViews("see_all_funds_button"));
		}

		/// <summary>
		/// Runs the main loop until the condition holds, 10 s at most; false if it never does.
		/// </summary>
		private bool Until(System.Func<bool> condition)
		{
			// 200 steps of 50 ms give the 10 s limit. The condition is evaluated once more after
			// the loop, so a success on the last step still counts.
			for (var n = 0; n < 200 && !condition(); n++)
				_device.Run("wait 50");
			return condition();
		}

		/// <summary>
		/// Every view with that id is cast to TextView, so an id that names another kind of view
		/// throws.
		/// </summary>
		private string[] Texts(string id) => _device.Engine.FindViews(id).Cast<TextView>().Select(t => t.Text!).ToArray();

		/// <summary>
		/// The one-year returns of the U.S. stock subcategory's rows, in screen order.
		/// </summary>
		private decimal[] UsStockOneYearReturns() => Texts(InvestmentName)
			.Zip(Texts("all_funds_list_investment_return_1_year_text_view"))
			.Where(row => row.First is "Broad Market Index Fund" or "Large Cap Growth Fund")
			.Select(row => decimal.Parse(row.Second.TrimEnd('%'), System.Globalization.CultureInfo.InvariantCulture))
			.ToArray();

		/// <summary>
		/// Neighbours are compared pairwise, so equal values pass and zero or one value counts as
		/// descending; for example 15.12, 9.8, 9.8 is true.
		/// </summary>
		private static bool IsDescending(decimal[] values) => values.Zip(values.Skip(1)).All(pair => pair.First >= pair.Second);

		/// <summary>
		/// Single throws unless exactly one view has the id, so a missing or duplicated switch
		/// fails the test here.
		/// </summary>
		private CompoundButton Switch(string id) => (CompoundButton)_device.Engine.FindViews(id).Single();
	}
}
