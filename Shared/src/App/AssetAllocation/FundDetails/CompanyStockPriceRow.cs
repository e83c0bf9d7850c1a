using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// The company stock price with its 52-week high and low.
	/// </summary>
	public class CompanyStockPriceRow : IFundDetailsListItem
	{
		public string PriceTitle;
		public StyleableString Price;
		public bool HighPriceHasValue;
		public string HighTitle;
		public StyleableString HighValue;
		public bool LowPriceHasValue;
		public string LowTitle;
		public StyleableString LowValue;
		public string AsOfDate;
		public string AsOfDateAccessibilityLabel;
	}
}
