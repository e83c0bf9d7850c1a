namespace Shared.Source.App.AssetAllocation
{
	/// <summary>
	/// The info buttons of the investment list filter screen, each showing one definition.
	/// </summary>
	public enum InvestmentFilterInfoButtonType
	{
		Balanced,
		Stock,
		Bond,
		CapitalPreservation,
		Other,
		MorningStar
	}
}
