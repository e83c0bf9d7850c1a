using System.Collections.Generic;
using Shared.Source.GraphQL.AppModels;

namespace Shared.Source.App.AssetAllocation.AllFundsList.Filter
{
    public class MorningStarFilter : IFilter
    {
        // radio filter selection
        public MorningStarFilterSelection Type { get; set; }

        // checked/unchecked check mark
        public bool IncludeUnrated { get; set; }

        // List of Morningstar rating (text representations of already defined values)
        public List<AllInvestmentsModel.MorningstarRating?> FilterRatings { get; set; }

        // List of Morningstar rating (int representations of already defined string values)
        public List<int?> FilterRatingValues { get; set; }
    }
}
