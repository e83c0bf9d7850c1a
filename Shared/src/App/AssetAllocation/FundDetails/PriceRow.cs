using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// Date is null when the member does not hold the fund.
	/// </summary>
	public class PriceRow : IFundDetailsListItem
	{
		public StyleableString Price;
		public string Date;
	}
}
