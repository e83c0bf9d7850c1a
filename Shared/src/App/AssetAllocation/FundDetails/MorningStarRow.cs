using System;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// The Morningstar rating; a null rating means the fund is unrated.
	/// </summary>
	public class MorningStarRow : IFundDetailsListItem
	{
		public Action OnItemPressed;
		public int? Rating;
	}
}
