using System;
using Shared.Source.GraphQL.AppModels;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// The fact sheet (fund info for DalviTec) and prospectus (performance disclosures for
	/// DalviTec) links. Each press hands the DalviTec flag back to its action.
	/// </summary>
	public class LinksRow : IFundDetailsListItem
	{
		public readonly bool ShowFactSheet;
		public readonly bool ShowProspectus;
		public readonly bool IsDalviTec;

		private readonly Action<bool> _onFactSheetLinkPressed;
		private readonly Action<bool> _onProspectusLinkPressed;

		/// <summary>
		/// The DalviTec prospectus link shows the plan's disclaimer, which this row does not see,
		/// so it is always shown.
		/// </summary>
		public LinksRow(bool isDalviTec, FundDetailsModel.IPlanFund fund, Action<bool> onFactSheetLinkPressed, Action<bool> onProspectusLinkPressed, string dalviTecFundLinkUrl)
		{
			IsDalviTec = isDalviTec;
			_onFactSheetLinkPressed = onFactSheetLinkPressed;
			_onProspectusLinkPressed = onProspectusLinkPressed;
			ShowFactSheet = !string.IsNullOrEmpty(isDalviTec ? dalviTecFundLinkUrl : fund.FactSheetUrl);
			ShowProspectus = isDalviTec || !string.IsNullOrEmpty(fund.ProspectusUrl);
		}

		public void OnFactSheetLinkPressed()
		{
			_onFactSheetLinkPressed?.Invoke(IsDalviTec);
		}

		public void OnProspectusLinkPressed()
		{
			_onProspectusLinkPressed?.Invoke(IsDalviTec);
		}
	}
}
