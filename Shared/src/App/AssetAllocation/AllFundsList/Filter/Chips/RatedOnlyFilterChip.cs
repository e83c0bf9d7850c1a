using System;

namespace Shared.Source.App.AssetAllocation.AllFundsList.Filter.Chips
{
	/// <summary>
	/// Determines what to display for the RatedOnly Capability, displayed when IncludeUnrated is false.
	/// </summary>
	public class RatedOnlyFilterChip : IFilterChip
	{
		public FilterChipType Type => FilterChipType.Unrated;

        /// <summary>
        /// Text shown when unrated funds are excluded.
        /// </summary>
		public string FilterChipText => AllFundsListViewModel.FilterChipExcludeUnratedText;

		/// <summary>
		/// Set once from the filter, so later changes to IncludeUnrated are not reflected unless
		/// this is set again.
		/// </summary>
		public bool RatedOnly { get; set; }

        /// <summary>
        /// Displayed only when unrated funds are excluded.
        /// </summary>
        public bool ShouldDisplay => RatedOnly;

        public MorningStarFilter FilterSelection { get; }


		public RatedOnlyFilterChip(MorningStarFilter filter)
		{
			FilterSelection = filter;
            // Throws when the filter is null. A false IncludeUnrated shows the chip.
            RatedOnly = !filter.IncludeUnrated;
		}
	}
}
