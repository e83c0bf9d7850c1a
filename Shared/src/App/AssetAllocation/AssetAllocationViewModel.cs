/*
 * Drives the asset allocation screen, which hosts a current-investments tab and a
 * future-contributions tab, both created once in the constructor. The brand and the planning
 * button both read from a replaying subject that holds the latest dashboard plan, and the
 * constructor starts the dashboard load once the tabs exist. Navigation requested by the
 * current-investments tab is re-fired on this view model's own NavEvent.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Shared.Resources.Localization;
using Shared.Source.Analytics;
using Shared.Source.Api.Veldania;
using Shared.Source.App.AssetAllocation;
using Shared.Source.App.Base;
using Shared.Source.GraphQL.AppModels;
using static Shared.Source.GraphQL.AppModels.DashboardModel;
using Shared.Source.Util;
using Shared.Source.Util.DevelopmentFeatureFlags;
using Shared.Source.Util.Extensions;

namespace Shared.Source.App.AssetAllocation
{
	public partial class AssetAllocationViewModel : NavigationViewModel, IViewModel
	{
		public readonly List<IViewModel> TabViewModels;
		public readonly IObservable<IBrand> PartnerBrand;

		private readonly ReplaySubject<Plan> _dashboardData = new ReplaySubject<Plan>(1);

		private readonly IVeldaniaRepository _veldaniaRepository;

		public static string ToolbarTitle => LocalizedStrings.AssetAllocation_Screen_Title.ToUpper();
		public static string CloseButtonAccessibilityString => AccessibilityStrings.Close_Button;
		public static string BackButtonText => LocalizedStrings.Back;

		public static bool ShouldDisplayTabs => DevelopmentFeatureFlags.IsEnabled(FeatureFlag.AssetAllocationScreenTabs);

		public AssetAllocationViewModel(
			IVeldaniaRepository repository,
			IBrandingHelper brandingHelper,
			IAnalyticsController analytics) : base(analytics)
		{
			_veldaniaRepository = repository;

			PartnerBrand = _dashboardData
				.SelectBrand()
				.MapBrand(brandingHelper);

			TabViewModels = new List<IViewModel>
			{
				new CurrentInvestmentsViewModel(repository, analytics, (dest, id) =>
				{
					// Only an InvestmentsDetail request with a string id keeps its id; any other
					// extra is dropped, so (AssetAllocation, 42) navigates without an extra.
					if (id is string destId && dest == NavigationDestinations.InvestmentsDetail)
						FireNavEvent(dest, destId);
					else
						FireNavEvent(dest);
				}),
				new FutureContributionsViewModel()
			};

			GetDashboardData();
		}

		//================================================
		// IViewModel implementations
		//================================================
		public void SetUp(ISetupData? setupData = null)
		{
		}

		public void ViewDidShow()
		{
		}

		public void TearDown()
		{
		}

		public void HandleCloseButtonPressed()
		{
			FireNavEvent(NavigationDestinations.Dashboard);
		} // HandleCloseButtonPressed

		public void HandlePageSelected(int index)
		{
		}

		public override void HandlePlanningButtonPressed()
		{
			// Overrides the base class's static-flag check: it takes the latest replayed plan, or
			// waits for the first one, and decides on each press. Analytics fires only once that
			// value arrives.
			_dashboardData
			.Select(x => x.ShouldShowRetirementOutlook)
			.Take(1)
			.SafeSubscribe(showRetirementOutlook =>
			{
				_analytics.FireEvent(AnalyticsEvent.TrayPlanning);
				if (showRetirementOutlook)
				{
					FireNavEvent(NavigationDestinations.RetirementOutlookSalaryGate);

				}
				else
				{
					FireNavEvent(NavigationDestinations.FinancialLiteracy);
				}
			});
		}

	} // AssetAllocationViewModel

}
