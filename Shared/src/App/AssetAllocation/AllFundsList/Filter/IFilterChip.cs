namespace Shared.Source.App.AssetAllocation.AllFundsList.Filter
{
	/// <summary>
	/// A chip above the all investments list that shows one applied filter.
	/// </summary>
	public interface IFilterChip
	{
		FilterChipType Type { get; }
	}
}
