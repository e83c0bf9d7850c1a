namespace Shared.Source.App.AssetAllocation.AllFundsList
{
	/// <summary>
	/// The kinds of row in the all investments list.
	/// </summary>
	public enum ItemType
	{
		TopCategory,
		SubCategory,
		Investment,
		DisclaimerButtonRow
	}
}
