using Shared.Source.Util.Extensions;

namespace Shared.Source.App.AssetAllocation
{
	public partial class AssetAllocationViewModel
	{
		/// <summary>
		/// Feeds _dashboardData with the selected plan of every dashboard the repository emits;
		/// dashboards without that plan are skipped.
		/// </summary>
		private void GetDashboardData()
		{
			_veldaniaRepository.GetDashboardDataObservable()
				.SelectPlan(_veldaniaRepository.GetSelectedPlanIid())
				.SafeSubscribe(_dashboardData.OnNext);
		}

	} // AssetAllocationViewModel

}
