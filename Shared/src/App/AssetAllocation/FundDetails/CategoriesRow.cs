namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// The fund's top category and sub-category under its name.
	/// </summary>
	public class CategoriesRow
	{
		public string TopCategoryName;
		public string SubCategoryName;
		public List.AssetTopCategory.Color Color;
	}
}
