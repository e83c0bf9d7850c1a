using System.Collections.Generic;
using Shared.Source.GraphQL.AppModels;

namespace Shared.Source.App.AssetAllocation.AllFundsList.Filter
{
    public class CategoryFilter : IFilter
    {
        // The Top Category this filter applies to
        public AllInvestmentsModel.AssetTopCategory Type { get; set; }

        // toggled by the filter. remove from list if false
        public bool FilterOn { get; set; }
    }

    // more specific wrapper specifically for category chips
    public class CategoryFilters : IFilter
	{
		// All Top Category filters that are switched on
		public List<CategoryFilter> Filters { get; set; }

		// All Top Categories that should be shown
		public List<AllInvestmentsModel.AssetTopCategory> SelectedCategories { get; set; }
	}
}
