namespace Shared.Source.App.AssetAllocation.List
{
	/// <summary>
	/// The header row of a sub category.
	/// </summary>
	public class AssetSubCategory : IAssetListItem
	{
		public string CategoryName { get; set; }
		public string AccessibilityLabel { get; set; }
	}
}
