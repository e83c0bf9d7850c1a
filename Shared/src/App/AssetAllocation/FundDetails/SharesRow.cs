/*
 * Fund details list row that carries a share count as display text.
 */
namespace Shared.Source.App.AssetAllocation.FundDetails
{
	public class SharesRow : IFundDetailsListItem
	{
		public string SharesCount;
	}
}
