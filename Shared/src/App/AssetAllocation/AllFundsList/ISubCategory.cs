namespace Shared.Source.App.AssetAllocation.AllFundsList
{
	/// <summary>
	/// A subcategory of the all investments list.
	/// </summary>
	public interface ISubCategory
	{
	}
}
