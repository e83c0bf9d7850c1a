namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// What the member holds of the fund: the price alone, or the balance and its share of the
	/// portfolio.
	/// </summary>
	public class OwnershipRow
	{
		public bool ShowOwnershipRow = true;
		public string Price;
		public string PriceDate;
		public string Balance;
		public string BalanceDate;
		public string PercentPortfolio;
	}
}
