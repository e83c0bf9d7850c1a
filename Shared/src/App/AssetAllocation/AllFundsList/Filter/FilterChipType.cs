namespace Shared.Source.App.AssetAllocation.AllFundsList.Filter
{
	/// <summary>
	/// The kinds of filter chip.
	/// </summary>
	public enum FilterChipType
	{
		Category,
		MorningStar,
		Unrated
	}
}
