/*
 * Fund details list row holding two rebalance date strings and a screen-reader label.
 */
namespace Shared.Source.App.AssetAllocation.FundDetails
{
	public class ModelRebalanceRow : IFundDetailsListItem
	{
		public string LastRebalanceDate;
		public string NextRebalanceDate;
		public string AccessiblityLabel;
	}
}
