using System;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Widget;
using AndroidApp.Source.App.AssetAllocation;
using AndroidApp.Source.App.Investments;
using Shared.Resources.Localization;
using Shared.Source.App.AssetAllocation;
using Xunit;
using Colour = Shared.Source.App.AssetAllocation.List.AssetTopCategory.Color;

namespace AndroidApp.Tests
{
	/// <summary>
	/// One investment's details, opened from Avery's My Investments (plan 41001).
	/// </summary>
	public class FundDetailsTests
	{
		/// <summary>
		/// View id of each fund row's name, used by both the constructor's wait and Open.
		/// </summary>
		private const string FundName = "current_investments_list_row_fund_name_text_view";
		/// <summary>
		/// xUnit builds a new instance for every test, so each test boots its own app.
		/// </summary>
		private readonly Device _device = new();

		/// <summary>
		/// Runs before every test and leaves it on the investments tab. The wait's result is not
		/// asserted here, so a failure shows up in the test's later steps.
		/// </summary>
		public FundDetailsTests()
		{
			_device.SignIn("avery.lane", "Harbor#2025");
			_device.Run("tap investments_touch");
			_device.WaitFor(FundName);
		}

		/// <summary>
		/// Text of every view with this id, in FindViews order. The cast throws if any such view is
		/// not a TextView.
		/// </summary>
		private string[] Texts(string id) => _device.Engine.FindViews(id).Cast<TextView>().Select(it => it.Text!).ToArray();

		private void Open(string name)
		{
			// The tap command takes the row index, and IndexOf gives -1 for a name that is not
			// listed. The wait accepts either the performance list of a held fund or the category
			// list of a model fund.
			_device.Run($"tap {FundName} {Array.IndexOf(Texts(FundName), name)}");
			Assert.True(_device.WaitFor("fund_details_performance_items", "fund_details_model_categories"));
		}

		[Fact]
		public void HeldFund_ShowsItsHeaderAndRows()
		{
			Open("Large Cap Growth Fund");

			Assert.IsType<FundDetailsActivity>(_device.Engine.CurrentActivity);
			Assert.Equal(new[] { "LCGRX", "Large Cap Growth Fund", "$7,120.55", "9.83%", "STOCK", "U.S. STOCK" }, new[] { "ticker", "name", "ownership_value", "ownership_percent", "top_category", "sub_category" }
				.Select(id => Texts("fund_details_" + id).Single()));
			// The swatch's background must be a ColorDrawable. Its colour is compared with what
			// the ring chart adapter maps for the same category colour, resolved against the
			// current activity.
			var colour = ((ColorDrawable)_device.Engine.FindViews("fund_details_category_color").Single().Background!).Color;
			Assert.Equal(RingChartAdapter.MapColorIdToColor(RingChartAdapter.MapEnumToColorId(Colour.Noble), _device.Engine.CurrentActivity!), colour);
			Assert.Equal(new[] { "★★★★", "$67.40", "0.580%", "Prospectus" }, new[] { "morningstar_rating", "price_row_value", "expense_ratio_value", "prospectus_link" }
				.Select(id => Texts("fund_details_" + id).Single()));
			Assert.Contains("Large Growth Index", Texts("fund_details_benchmark_text").Single());
			Assert.Single(_device.Engine.FindViews("fund_details_shares_count"));
			// This fund has a prospectus link but no fact sheet link, and the spinner is gone once
			// the data has loaded.
			Assert.Empty(_device.Engine.FindViews("fund_details_fact_sheet_link"));
			Assert.Empty(_device.Engine.FindViews("fund_details_loading_spinner"));
		}

		[Fact]
		public void PerformanceTabs_SwitchBetweenQuarterAndMonth()
		{
			Open("Large Cap Growth Fund");
			// Before any tab press the quarter list is shown, so the one-month row is absent.
			Assert.DoesNotContain(LocalizedStrings.FundDetails_Performance_Past1Month, Texts("fund_details_performance_item_title"));

			_device.Run("tap fund_details_performance_month_tab");

			Assert.Equal((false, true), (Tab("quarter"), Tab("month")));
			Assert.Contains(LocalizedStrings.FundDetails_Performance_Past1Month, Texts("fund_details_performance_item_title"));
			Assert.Contains("3.02%", Texts("fund_details_performance_item_value"));

			_device.Run("tap fund_details_performance_quarter_tab");

			Assert.Equal((true, false), (Tab("quarter"), Tab("month")));
			Assert.Contains("17.20%", Texts("fund_details_performance_item_value"));
		}

		[Fact]
		public void LinkPress_PrintsTheOutsideIntent_AndTheExpenseRatioPressShowsItsPopover()
		{
			Open("Large Cap Growth Fund");

			_device.Run("tap fund_details_prospectus_link");

			// The outside link is not followed: the engine logs the intent's action and data, and
			// the details screen stays current.
			Assert.Contains(_device.Engine.Log, line => line.Contains("android.intent.action.VIEW https://docs.example.com/LCGRX/prospectus.pdf"));
			Assert.IsType<FundDetailsActivity>(_device.Engine.CurrentActivity);

			_device.Run("tap fund_details_expense_ratio_info_button");

			// The message view holds the HTML string rendered as plain text, so the expected value
			// goes through Html.FromHtml the same way.
			Assert.Equal(Html.FromHtml(HtmlStrings.ExpenseRatio_Popover).ToString(), Texts("message").Single());
		}

		[Fact]
		public void ModelFund_ShowsItsCategoriesAndRebalanceDates_AndOpensItsMakeup()
		{
			Open("Steady Growth Model Portfolio");

			Assert.Equal(new[] { "Stock", "Bond", "Capital Preservation" }, Texts("fund_details_model_category_name"));
			Assert.Equal(new[] { "50.00%", "40.00%", "10.00%" }, Texts("fund_details_model_category_percent"));
			Assert.Equal(("06/30/2025", "09/30/2025"), (Texts("fund_details_rebalance_last").Single(), Texts("fund_details_rebalance_next").Single()));

			// The wait gives the main loop time to start the makeup activity before its type is
			// checked.
			_device.Run("tap fund_details_model_see_investments_button", "wait 200");

			Assert.IsType<ModelMakeupListActivity>(_device.Engine.CurrentActivity);
		}

		[Fact]
		public void UnknownFund_ShowsTheErrorRow()
		{
			// Starts the details screen straight from the current activity with an id the server
			// does not know.
			_device.Engine.CurrentActivity!.StartActivity(FundDetailsActivity.GetIntent("F99"));

			Assert.True(_device.WaitFor("fund_details_error_title"));
			Assert.Equal((FundDetailsViewModel.ErrorTitle, FundDetailsViewModel.ErrorCopy), (Texts("fund_details_error_title").Single(), Texts("fund_details_error_message").Single()));
			Assert.Empty(_device.Engine.FindViews("fund_details_name"));
		}

		/// <summary>
		/// True when that performance tab's CompoundButton is checked.
		/// </summary>
		private bool Tab(string name) => ((CompoundButton)_device.Engine.FindViews($"fund_details_performance_{name}_tab").Single()).Checked;
	}
}
