using System;
using Shared.Resources.Localization;
using Shared.Source.GraphQL.AppModels;

namespace Shared.Source.App.AssetAllocation.List
{
	/// <summary>
	/// The header row of a top category, also one segment of the ring chart. ChartData is the
	/// share in percent points.
	/// </summary>
	public class AssetTopCategory : IAssetListItem
	{
		public enum Color
		{
			Sky,
			Iris,
			Coral,
			Noble,
			Berry
		}

		public Color CategoryColor { get; set; }
		public string LongName { get; set; }
		public decimal ChartData { get; set; }
		public string PercentValue { get; set; }
		public string ShortName { get; set; }
		public AssetAllocationsModel.AssetTopCategory? TopCategoryType { get; set; }
		public string CategorySectionHeaderAssessiblityLabel { get; set; }
		public string CategoryBreakdownIntroAccessibilityLabel { get; set; }

		/// <summary>
		/// Pressing the header does nothing unless an action is set.
		/// </summary>
		public Action OnPressed { get; set; } = () => { };

		public string GetListAutomationIdentifier()
		{
			return AutomationIdentifiers.Asset_Top_Category + "_" + ShortName;
		}
	}
}
