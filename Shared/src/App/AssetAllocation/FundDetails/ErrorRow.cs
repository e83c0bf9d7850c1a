namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// The only row of the list shown in the error state.
	/// </summary>
	public class ErrorRow : IFundDetailsListItem
	{
	}
}
