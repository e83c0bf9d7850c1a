namespace Shared.Source.App.AssetAllocation.AllFundsList.Filter
{
	/// <summary>
	/// The Morningstar rating choices of the filter: any rating, or a least number of stars.
	/// </summary>
	public enum MorningStarFilterSelection
	{
		AnyRating,
		FiveStars,
		FourStarsAndUp,
		ThreeStarsAndUp,
		TwoStarsAndUp
	}
}
