using System.Collections.Generic;
using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// The performance section: one tab holds the quarter-end returns, the other the month-end returns.
	/// </summary>
	public class PerformanceData : IFundDetailsListItem
	{
		public List<IPerformanceItem> QuarterPerformanceItems;
		public List<IPerformanceItem> MonthPerformanceItems;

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
