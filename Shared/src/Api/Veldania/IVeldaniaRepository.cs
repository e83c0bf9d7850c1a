using System;
using Shared.Source.GraphQL.AppModels;

namespace Shared.Source.Api.Veldania
{
	/// <summary>
	/// The plan data of the signed-in member. The dashboard response is cached until
	/// InvalidateDashboardResponse; the selected plan id picks the plan the screens show.
	/// </summary>
	public interface IVeldaniaRepository
	{
		IObservable<DashboardModel> GetDashboardDataObservable();
		void InvalidateDashboardResponse();

		long GetSelectedPlanIid();
		void SetSelectedPlanIid(long planIid);

		IObservable<AllInvestmentsModel.Plan> GetAllInvestmentsObservable();
		IObservable<AssetAllocationsModel.Plan> GetAssetAllocations();
		IObservable<FundDetailsModel.IPlanFund> GetFundDetailsObservable(string fundId);
	}
}
