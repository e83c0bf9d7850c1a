using System;
using Shared.Source.Analytics;
using Shared.Source.Api.Veldania;
using Shared.Source.App.Base;

namespace Shared.Source.App.AssetAllocation
{
	/// <summary>
	/// The current investments tab of the asset allocation screen. It navigates through the
	/// action given by its screen, which forwards an id only to the investment detail.
	/// </summary>
	public class CurrentInvestmentsViewModel : IViewModel
	{
		public static string WhyMixMattersTitle => "*Why Your Mix Matters*";

		private readonly IVeldaniaRepository _veldaniaRepository;
		private readonly IAnalyticsController _analytics;
		private readonly Action<NavigationDestinations, object?> _navigate;

		public CurrentInvestmentsViewModel(
			IVeldaniaRepository repository,
			IAnalyticsController analytics,
			Action<NavigationDestinations, object?> navigate)
		{
			_veldaniaRepository = repository;
			_analytics = analytics;
			_navigate = navigate;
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

		public void HandleWhyMixMattersPressed()
		{
			_navigate(NavigationDestinations.WhyMixMatters, null);
		}

	} // CurrentInvestmentsViewModel

}
