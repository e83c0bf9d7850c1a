using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.List
{
	/// <summary>
	/// A row of the current investments list: a top category, a sub category, a fund or a
	/// disclaimer.
	/// </summary>
	public interface IAssetListItem : IListDataSourceItem
	{
	}
}
