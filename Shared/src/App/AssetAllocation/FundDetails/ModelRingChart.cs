using System;
using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// The ring chart of a model fund's target mix, with its key and the see-investments button.
	/// </summary>
	public class ModelRingChart : IFundDetailsListItem
	{
		public string ChartKeyTitle;
		public string SeeInvestmentsButtonText;
		public ListDataSource<List.AssetTopCategory> AssetTopCategories;

		private readonly Action _onSeeInvestmentsPressed;

		public ModelRingChart(Action onSeeInvestmentsPressed)
		{
			_onSeeInvestmentsPressed = onSeeInvestmentsPressed;
		}

		public void OnSeeInvestmentsPressed()
		{
			_onSeeInvestmentsPressed?.Invoke();
		}
	}
}
