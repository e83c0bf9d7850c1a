/*
 * Keeps the whole filter state of the all-funds list in one shared list: a category filter for
 * each of five top categories and one Morningstar filter. Snapshot properties are derived from
 * that list. The constructor switches every category on and sets the Morningstar filter to any
 * rating with unrated funds included. Each setter changes the entry in the list first and then
 * rebuilds the matching snapshot, so readers of the snapshot properties see the state after the
 * last set call. The reset methods go through the same setters.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Source.GraphQL.AppModels;

namespace Shared.Source.App.AssetAllocation.AllFundsList.Filter
{
    // The base object for the Filters on the All Funds List Screen.
    // Holds the entire Filter state in one place so that all of the investments are filtered
    // the same way every time.
    public class AllFundsListFilter
    {
        public readonly List<IFilter> FilterList = new List<IFilter>();

        public AllFundsListFilter()
        {
            // Lookups below find entries by runtime type with FirstOrDefault, so only the first
            // entry of each kind is ever read or changed.
            FilterList = new List<IFilter>
            {
                new CategoryFilter{Type = AllInvestmentsModel.AssetTopCategory.Balanced,
					                FilterOn = true},
				new CategoryFilter{Type = AllInvestmentsModel.AssetTopCategory.Stock,
									FilterOn = true},
				new CategoryFilter{Type = AllInvestmentsModel.AssetTopCategory.Bond,
									FilterOn = true},
				new CategoryFilter{Type = AllInvestmentsModel.AssetTopCategory.Capitalpreservation,
									FilterOn = true},
				new CategoryFilter{Type = AllInvestmentsModel.AssetTopCategory.Other,
									FilterOn = true},
				new MorningStarFilter{Type = MorningStarFilterSelection.AnyRating,
									  IncludeUnrated = true},
            };

            // SetCategoryFilter later replaces the two lists on this same object rather than
            // replacing the object, so a held reference stays current.
            SelectedCategoriesFilter = new CategoryFilters
            {
                SelectedCategories = GetSelectedFilterTopCategories(),
	            Filters=  GetAllCategoryFilters(),
            };

            // Kept apart from the Morningstar entry in the list; SetMorningStarFilter replaces
            // this snapshot and copies its values onto that entry.
            SelectedMorningStarFilter = AllFundsMapMethods.GetMorningStarFilterRatingsBySelection(
                                                                  MorningStarFilterSelection.AnyRating, true);
            InvestmentNameTextFilter = new TextFilter(string.Empty);
        }

	    public CategoryFilters SelectedCategoriesFilter { get; private set; }
		public MorningStarFilter SelectedMorningStarFilter { get; private set; }
	    public TextFilter InvestmentNameTextFilter { get; private set; }

		/// <summary>
		/// Only categories whose FilterOn is true, in list order; with all five on this gives five
		/// items, and with none on an empty list.
		/// </summary>
		public List<AllInvestmentsModel.AssetTopCategory> GetSelectedFilterTopCategories() =>
            FilterList.Where(x => x is CategoryFilter && ((CategoryFilter)x).FilterOn)
                      .Select(x => ((CategoryFilter)x).Type)
                      .ToList();

	    public List<CategoryFilter> GetAllCategoryFilters() =>
		    FilterList.Where(x => x is CategoryFilter && ((CategoryFilter)x).FilterOn)
				      .Select(x => ((CategoryFilter)x))
				      .ToList();

        public CategoryFilter GetCategoryFilterByType(AllInvestmentsModel.AssetTopCategory type)
        {
	        var categoryFilter = FilterList.FirstOrDefault(x => (x is CategoryFilter) && ((CategoryFilter)x).Type == type);
	        // FirstOrDefault gives null when no category filter has this type, and null is
	        // returned in that case too.
	        return categoryFilter is CategoryFilter ? (CategoryFilter) categoryFilter : null;
        }

        public MorningStarFilter GetMorningStarFilter() => (MorningStarFilter) FilterList.FirstOrDefault(x => x is MorningStarFilter);

        public void SetInvestmentNameTextFilter(string text)
        {
            InvestmentNameTextFilter = new TextFilter(text);
        }

        public void SetCategoryFilter(AllInvestmentsModel.AssetTopCategory type, bool enabled)
        {
            var filter = GetCategoryFilterByType(type);
            filter.FilterOn = enabled;

            // Both snapshot lists are rebuilt after the shared entry changes, so chips built from
            // the snapshot see the new selection.
            SelectedCategoriesFilter.Filters = GetAllCategoryFilters();
            SelectedCategoriesFilter.SelectedCategories = GetSelectedFilterTopCategories();
        }

        public void SetMorningStarFilter(MorningStarFilterSelection selection, bool includeUnrated)
        {
            var filter = GetMorningStarFilter();
            // Without a Morningstar entry in the list, neither the entry nor the snapshot changes.
            if (filter == null) return;

            // Ratings and rating values for the selection are derived once, then copied onto the
            // list entry so the snapshot and the entry agree.
            SelectedMorningStarFilter = AllFundsMapMethods.GetMorningStarFilterRatingsBySelection(selection, includeUnrated);
            filter.Type = selection;
            filter.FilterRatings = SelectedMorningStarFilter.FilterRatings;
            filter.FilterRatingValues = SelectedMorningStarFilter.FilterRatingValues;
            filter.IncludeUnrated = SelectedMorningStarFilter.IncludeUnrated;
        }

        public void ResetAllMorningStarFiltersToDefault()
        {
            SetMorningStarFilter(MorningStarFilterSelection.AnyRating, true);
        }

        public void ResetMorningStarRadioFilterOnlyToDefault()
        {
            var filter = GetMorningStarFilter();
            // Keeps the current include-unrated choice and only resets the rating selection to any
            // rating.
            SetMorningStarFilter(MorningStarFilterSelection.AnyRating, filter.IncludeUnrated);
        }

        public void ResetMorningStarIncludeUnratedFilterToDefault()
        {
            var filter = GetMorningStarFilter();
            // Keeps the current rating selection and only turns include-unrated back on.
            SetMorningStarFilter(filter.Type, true);
        }

        public void ResetCategoryFilters()
        {
	        // Each call rebuilds the snapshot lists, so they are rebuilt five times; the end state
	        // matches the constructor's.
	        SetCategoryFilter(AllInvestmentsModel.AssetTopCategory.Balanced, true);
	        SetCategoryFilter(AllInvestmentsModel.AssetTopCategory.Stock, true);
	        SetCategoryFilter(AllInvestmentsModel.AssetTopCategory.Bond, true);
	        SetCategoryFilter(AllInvestmentsModel.AssetTopCategory.Capitalpreservation, true);
	        SetCategoryFilter(AllInvestmentsModel.AssetTopCategory.Other, true);
        }
    }
}
