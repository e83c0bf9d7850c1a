using System.Collections.Generic;
using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// The performance section: tab 1 holds the quarter-end returns, tab 2 the month-end returns.
	/// </summary>
	public class PerformanceData : IFundDetailsListItem
	{
		public List<IPerformanceItem> Tab1PerformanceItems;
		public List<IPerformanceItem> Tab2PerformanceItems;

		public interface IPerformanceItem
		{
			/// <summary>
			/// Appends the label to what a screen reader says for the item.
			/// </summary>
			void SetAdditionalAccessibilityLabel(string label);
		}

		/// <summary>
		/// Spacing between sections; it has nothing to read out.
		/// </summary>
		public class PerformanceDivider : IPerformanceItem
		{
			public void SetAdditionalAccessibilityLabel(string label)
			{
			}
		}

		public class PerformanceTitle : IPerformanceItem
		{
			public string Title;
			public string AsOfDate;
			public string AccessibilityLabel;

			public void SetAdditionalAccessibilityLabel(string label)
			{
				AccessibilityLabel = string.IsNullOrEmpty(AccessibilityLabel) ? label : AccessibilityLabel + " " + label;
			}
		}

		public class PerformancePercent : IPerformanceItem
		{
			public string Title;
			public StyleableString Percent;
			public string AccessibilityLabel;

			public void SetAdditionalAccessibilityLabel(string label)
			{
				AccessibilityLabel = string.IsNullOrEmpty(AccessibilityLabel) ? label : AccessibilityLabel + " " + label;
			}
		}
	}
}
