using Shared.Source.App.AssetAllocation.AllFundsList.Filter.Chips;
using Shared.Source.GraphQL.AppModels;

namespace Shared.Source.App.AssetAllocation.AllFundsList.Filter.Chips
{
    /// <summary>
    /// Determines what to display for the Morningstar Filter Chip.
    /// See "MorningStarFilterSelection" object for selection options and filter corresponding values for each
    /// .
    /// </summary>
    public class MorningstarFilterChip : IFilterChip
    {
        public FilterChipType Type => FilterChipType.MorningStar;

        /// <summary>
        /// A null filter hides the chip. Any selection other than any rating shows it.
        /// </summary>
        public bool ShouldDisplay => FilterSelection != null && FilterSelection.Type != MorningStarFilterSelection.AnyRating;

        public readonly MorningStarFilter FilterSelection;

        public MorningstarFilterChip(MorningStarFilter filter)
        {
            FilterSelection = filter;
        }
    }
}
