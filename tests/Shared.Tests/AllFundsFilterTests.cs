/*
 * Checks the filtering in AllFundsMapMethods against the plan parsed by ModelMappingTests, and the
 * chips built from a filter's settings. Each test sets category switches, name text or a
 * star-rating choice on a fresh AllFundsListFilter and maps the plan. It then compares the
 * category order, or the fund ids joined with commas, against the expected values.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Source.App.AssetAllocation.AllFundsList;
using Shared.Source.App.AssetAllocation.AllFundsList.Filter;
using Shared.Source.App.AssetAllocation.AllFundsList.Filter.Chips;
using Xunit;
using Category = Shared.Source.GraphQL.AppModels.AllInvestmentsModel.AssetTopCategory;

namespace Shared.Tests
{
	public class AllFundsFilterTests
	{
		/// <summary>
		/// All five categories, in the order the chip test switches them off.
		/// </summary>
		private static readonly Category[] AllCategories =
			{ Category.Balanced, Category.Stock, Category.Bond, Category.Capitalpreservation, Category.Other };

		/// <summary>
		/// Passes no-op callbacks, so only the returned list is checked.
		/// </summary>
		private static List<TopCategory> Map(AllFundsListFilter filter) =>
			AllFundsMapMethods.MapApiDataToTopCategoryList(ModelMappingTests.ParsePlan(), filter, _ => { }, _ => { });

		/// <summary>
		/// Fund ids across all categories in list order, joined with commas; empty when nothing is
		/// kept.
		/// </summary>
		private static string Ids(List<TopCategory> list) => string.Join(",", list.SelectMany(x => x.Investments).Select(x => x.Id));

		[Fact]
		public void DefaultFilterListsEveryNamedFundInApiOrder()
		{
			var list = Map(new AllFundsListFilter());

			// Only categories that hold named funds in the parsed plan appear, so balanced and
			// other are absent.
			Assert.Equal(new[] { Category.Stock, Category.Bond, Category.Capitalpreservation }, list.Select(x => x.Category));
			// b3 has a blank name and is never listed.
			Assert.Equal("s1,s2,s3,b1,b2,c1", Ids(list));
		}

		[Fact]
		public void SwitchedOffCategoriesAreLeftOut()
		{
			var filter = new AllFundsListFilter();
			filter.SetCategoryFilter(Category.Stock, false);
			filter.SetCategoryFilter(Category.Bond, false);

			var list = Map(filter);

			Assert.Equal(new[] { Category.Capitalpreservation }, list.Select(x => x.Category));
			Assert.Equal("c1", Ids(list));
		}

		/// <summary>
		/// The text is trimmed and its case ignored, so "  bond " keeps b1 and b2. A text that
		/// matches nothing gives an empty id string and no categories at all.
		/// </summary>
		[Theory]
		[InlineData("  bond ", "b1,b2")]
		[InlineData("MYSTERY", "s3")]
		[InlineData("zzz", "")]
		public void NameTextKeepsTrimmedCaseInsensitiveMatchesAndDropsEmptyCategories(string text, string expectedIds)
		{
			var filter = new AllFundsListFilter();
			filter.SetInvestmentNameTextFilter(text);

			var list = Map(filter);

			Assert.Equal(expectedIds, Ids(list));
			// No category is left in the list without funds.
			Assert.All(list, x => Assert.True(x.HasInvestments));
		}

		/// <summary>
		/// Each choice keeps the rated funds at or above its stars. Unrated funds (s3 and b1)
		/// appear only when includeUnrated is true, as in the three-stars case.
		/// </summary>
		[Theory]
		[InlineData(MorningStarFilterSelection.FourStarsAndUp, false, "s1")]
		[InlineData(MorningStarFilterSelection.TwoStarsAndUp, false, "s1,s2,c1")]
		[InlineData(MorningStarFilterSelection.AnyRating, false, "s1,s2,b2,c1")]
		[InlineData(MorningStarFilterSelection.ThreeStarsAndUp, true, "s1,s2,s3,b1")]
		public void RatingSelectionKeepsItsStarsAndUnratedOnlyWhenIncluded(MorningStarFilterSelection selection, bool includeUnrated, string expectedIds)
		{
			var filter = new AllFundsListFilter();
			filter.SetMorningStarFilter(selection, includeUnrated);

			Assert.Equal(expectedIds, Ids(Map(filter)));
		}

		[Fact]
		public void NoPlanGivesAnEmptyList()
		{
			// A null plan gives an empty list.
			Assert.Empty(AllFundsMapMethods.MapApiDataToTopCategoryList(null, new AllFundsListFilter(), _ => { }, _ => { }));
		}

		/// <summary>
		/// The chip shows while any category is off, and its text counts the categories still on.
		/// With five in all, two off gives "3 Categories", four off gives the singular "1
		/// Category", and all five off gives "0 Categories".
		/// </summary>
		[Theory]
		[InlineData(0, false, "")]
		[InlineData(4, true, "1 Category")]
		[InlineData(2, true, "3 Categories")]
		[InlineData(5, true, "0 Categories")]
		public void CategoryChipShowsWhileNotAllCategoriesAreSelected(int switchedOff, bool shown, string text)
		{
			var filter = new AllFundsListFilter();
			foreach (var category in AllCategories.Take(switchedOff))
				filter.SetCategoryFilter(category, false);

			var chip = new CategoryFilterChip(filter.SelectedCategoriesFilter.SelectedCategories);

			Assert.Equal((shown, text), (chip.ShouldDisplay, chip.FilterChipText));
		}

		/// <summary>
		/// Only AnyRating hides the star chip; includeUnrated is true in both cases.
		/// </summary>
		[Theory]
		[InlineData(MorningStarFilterSelection.AnyRating, false)]
		[InlineData(MorningStarFilterSelection.ThreeStarsAndUp, true)]
		public void MorningstarChipShowsForAnyChoiceButAnyRating(MorningStarFilterSelection selection, bool shown)
		{
			var filter = new AllFundsListFilter();
			filter.SetMorningStarFilter(selection, true);

			Assert.Equal(shown, new MorningstarFilterChip(filter.SelectedMorningStarFilter).ShouldDisplay);
		}

		/// <summary>
		/// The rated-only chip shows only when unrated funds are excluded, and its text is the same
		/// either way.
		/// </summary>
		[Theory]
		[InlineData(true, false)]
		[InlineData(false, true)]
		public void RatedOnlyChipShowsWhenUnratedFundsAreExcluded(bool includeUnrated, bool shown)
		{
			var filter = new AllFundsListFilter();
			filter.SetMorningStarFilter(MorningStarFilterSelection.AnyRating, includeUnrated);

			var chip = new RatedOnlyFilterChip(filter.SelectedMorningStarFilter);

			Assert.Equal(shown, chip.ShouldDisplay);
			Assert.Equal("*Exclude Unrated*", chip.FilterChipText);
		}
	}
}
