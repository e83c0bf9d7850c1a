namespace Shared.Source.App.AssetAllocation.AllFundsList
{
	/// <summary>
	/// A top category of the all investments list.
	/// </summary>
	public interface ITopCategory
	{
	}
}
