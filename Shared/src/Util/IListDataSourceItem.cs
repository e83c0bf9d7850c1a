namespace Shared.Source.Util
{
	/// <summary>
	/// One row of an IListDataSource.
	/// </summary>
	public interface IListDataSourceItem
	{
	}
}
