using System.Linq;
using Android.Text;
using Android.Widget;
using AndroidApp.Source.App;
using AndroidApp.Source.App.AssetAllocation;
using AndroidApp.Source.App.Dashboard;
using AndroidApp.Source.App.RetirementOutlook;
using Shared.Resources.Localization;
using Xunit;

namespace AndroidApp.Tests
{
	public class TabHostTests
	{
		private readonly Device _device = new();

		public TabHostTests()
		{
			_device.SignIn("avery.lane", "Harbor#2025");
		}

		/// <summary>
		/// Text of each view with this id, in FindViews order.
		/// </summary>
		private string[] Texts(string id) => _device.Engine.FindViews(id).Cast<TextView>().Select(it => it.Text).ToArray();

		private void OpenInvestmentsTab()
		{
			_device.Run("tap investments_touch");
			Assert.True(_device.WaitFor("current_investments_list_row_fund_name_text_view"));
		}

		[Fact]
		public void InvestmentsTab_ListsHoldingsByCategoryWithPercentsAndBalances()
		{
			OpenInvestmentsTab();

			// Categories and their percents come in the same order. The balances cover all ten
			// fund rows, while only the first two fund names are checked.
			Assert.Equal(new[] { "Balanced", "Stock", "Bond", "Capital Preservation", "Other" }, Texts("current_investments_list_row_category_name_text_view"));
			Assert.Equal(new[] { "29.62%", "36.41%", "11.43%", "5.77%", "16.78%" }, Texts("current_investments_list_row_category_percent_text_view"));
			Assert.Equal(new[] { "Steady Growth Model Portfolio", "Broad Market Index Fund" }, Texts("current_investments_list_row_fund_name_text_view").Take(2));
			Assert.Equal(new[] { "$21,450.00", "$15,230.40", "$7,120.55", "$4,015.10", "$6,300.00", "$1,980.25", "$3,050.00", "$1,125.75", "$9,650.00", "$2,500.00" },
				Texts("current_investments_list_row_fund_balance_text_view"));
		}

		[Fact]
		public void FundRow_Press_OpensFundDetails()
		{
			OpenInvestmentsTab();

			// Taps the first fund row; the wait lets the details activity start.
			_device.Run("tap current_investments_list_row_fund_name_text_view 0", "wait 100");

			Assert.IsType<FundDetailsActivity>(_device.Engine.CurrentActivity);
		}

		[Fact]
		public void SeeAllFunds_Press_OpensAllInvestments()
		{
			OpenInvestmentsTab();

			_device.Run("tap see_all_funds_button", "wait 100");

			Assert.IsType<AllFundsListActivity>(_device.Engine.CurrentActivity);
		}

		/// <summary>
		/// Planning opens the salary gate because the plan offers the retirement outlook.
		/// </summary>
		[Fact]
		public void TabPress_LandsOnItsTabAndColoursOnlyItsButton()
		{
			// Straight after sign-in, before any tab is tapped, the tab host is the current
			// activity.
			var host = (BaseNavBarActivity)_device.Engine.CurrentActivity;
			void AssertOnTab<TFragment>(string label)
			{
				// The tab being shown is taken to be the last fragment the fragment manager holds.
				Assert.IsType<TFragment>(host.SupportFragmentManager.Fragments.Last());
				foreach (var labelId in new[] { "dashboard_label", "investments_label", "planning_label" })
				{
					// Only the shown tab's label uses the primary text colour; the other two use
					// the inactive colour.
					var colour = host.GetColor(labelId == label ? Resource.Color.primaryTextColor : Resource.Color.inactiveColor);
					Assert.Equal(colour, ((TextView)_device.Engine.FindViews(labelId).Single()).CurrentTextColor);
				}
			}

			_device.Run("tap investments_touch", "wait 100");
			AssertOnTab<AssetAllocationFragment>("investments_label");
			_device.Run("tap planning_touch", "wait 500");
			AssertOnTab<RetirementOutlookSalaryGateFragment>("planning_label");
			_device.Run("tap dashboard_touch", "wait 100");
			AssertOnTab<DashboardFragment>("dashboard_label");
		}

		[Fact]
		public void WhyMixMatters_Press_ShowsItsText()
		{
			OpenInvestmentsTab();

			_device.Run("tap why_mix_matters_action_item_text_view", "wait 100");

			Assert.IsType<WhyMixMattersActivity>(_device.Engine.CurrentActivity);
			// The HTML string is compared after rendering to plain text, as the view shows it.
			Assert.Equal(Html.FromHtml(HtmlStrings.AssetAllocation_WhyMixMatters_Html).ToString(), Assert.Single(Texts("html_text")));
		}
	}
}
