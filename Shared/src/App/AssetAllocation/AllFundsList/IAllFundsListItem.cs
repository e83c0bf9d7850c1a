using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.AllFundsList
{
	/// <summary>
	/// A row of the all investments list; its Type picks the row's view.
	/// </summary>
	public interface IAllFundsListItem : IListDataSourceItem
	{
		ItemType Type { get; }
	}
}
