using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// A row of the fund details list.
	/// </summary>
	public interface IFundDetailsListItem : IListDataSourceItem
	{
	}
}
