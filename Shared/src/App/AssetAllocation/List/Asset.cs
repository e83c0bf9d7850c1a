using System;

namespace Shared.Source.App.AssetAllocation.List
{
	/// <summary>
	/// A fund row with its balance.
	/// </summary>
	public class Asset : IAssetListItem
	{
		public string Name { get; set; }
		public string Balance { get; set; }
		public string AccessibilityLabel { get; set; }
		public Action OnItemPressed { get; set; }
		public bool ShowChevron { get; set; }
	}
}
