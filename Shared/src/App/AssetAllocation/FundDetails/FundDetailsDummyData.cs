/*
 * Builds new sample objects on each call: one header set and one list of rows. The header's fund
 * name is given an action that does nothing. In the list, the ring chart and the Morningstar row
 * run the actions the caller passes.
 */
using System;
using System.Collections.Generic;
using Shared.Resources.Localization;
using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// Fixed sample data for the fund details screen, used instead of the API results while
	/// FundDetailsViewModel.UseDummyData is set.
	/// </summary>
	public static class FundDetailsDummyData
	{
		/// <summary>
		/// Groups the header parts, which the list rows do not include: the fund name, the ticker,
		/// the ownership row and the categories row.
		/// </summary>
		public class HeaderDataset
		{
			public FundName FundNameHeader;
			public string Ticker;
			public OwnershipRow OwnershipRow;
			public CategoriesRow CategoriesRow;
		}

		public static HeaderDataset GetSelectedHeaderDataset()
		{
			return new HeaderDataset
			{
				FundNameHeader = new FundName(() => { })
				{
					Name = "Sample Balanced Model",
					OwnershipType = FundName.FundOwnershipType.Owned,
					ShowActionRow = false
				},
				Ticker = "SMPL",
				OwnershipRow = new OwnershipRow
				{
					Balance = "$12,345.67",
					BalanceDate = "01/31/2020",
					PercentPortfolio = "25%"
				},
				CategoriesRow = new CategoriesRow
				{
					TopCategoryName = "BALANCED",
					SubCategoryName = "TARGET RISK",
					Color = List.AssetTopCategory.Color.Sky
				}
			};
		}

		/// <summary>
		/// Returns five rows in a fixed order: a four-star Morningstar row, a description with no
		/// button or separator, shares, the model ring chart, and the rebalance dates.
		/// </summary>
		public static IEnumerable<IFundDetailsListItem> GetSelectedListDataset(Action handleModelMakeupPressed, Action handleMorningStarButtonPressed)
		{
			// The ring chart takes its categories through a list data source that is filled here.
			// The chart values 60 and 40 add up to 100 and match the "60%" and "40%" labels, so
			// keep them in step if either changes.
			var assetTopCategories = new ListDataSource<List.AssetTopCategory>();
			assetTopCategories.SetData(new List<List.AssetTopCategory>
			{
				new List.AssetTopCategory { LongName = "Stock", ShortName = "Stock", PercentValue = "60%", CategoryColor = List.AssetTopCategory.Color.Noble, ChartData = 60m },
				new List.AssetTopCategory { LongName = "Bond", ShortName = "Bond", PercentValue = "40%", CategoryColor = List.AssetTopCategory.Color.Iris, ChartData = 40m }
			});

			// The rebalance accessibility label is formatted from the same two date strings that
			// the row shows, so a change to one date must be made in both places.
			return new List<IFundDetailsListItem>
			{
				new MorningStarRow { OnItemPressed = handleMorningStarButtonPressed, Rating = 4 },
				new FundDescription
				{
					Description = "A sample model that holds a mix of stock and bond funds.",
					ShouldShowButton = false,
					ShouldShowSeparator = false
				},
				new SharesRow { SharesCount = "123.4567" },
				new ModelRingChart(handleModelMakeupPressed)
				{
					ChartKeyTitle = LocalizedStrings.ModelDetails_Chart_Title,
					SeeInvestmentsButtonText = LocalizedStrings.ModelDetails_See_Investments_Button,
					AssetTopCategories = assetTopCategories
				},
				new ModelRebalanceRow
				{
					LastRebalanceDate = "01/01/2020",
					NextRebalanceDate = "07/01/2020",
					AccessiblityLabel = string.Format(AccessibilityStrings.ModelDetail_RebalanceRow, "01/01/2020", "07/01/2020")
				}
			};
		}
	}
}
