/*
 * A fund details row with a description and flags for its button and separator.
 */
namespace Shared.Source.App.AssetAllocation.FundDetails
{
	public class FundDescription : IFundDetailsListItem
	{
		public string Description;
		public bool ShouldShowButton;
		public bool ShouldShowSeparator;
	}
}
