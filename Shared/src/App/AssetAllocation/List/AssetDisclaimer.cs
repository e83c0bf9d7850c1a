namespace Shared.Source.App.AssetAllocation.List
{
	/// <summary>
	/// A note shown after the rows of a top category.
	/// </summary>
	public class AssetDisclaimer : IAssetListItem
	{
		public string DisclaimerText { get; set; }
		public string DisclaimerAssessibilityString { get; set; }
	}
}
