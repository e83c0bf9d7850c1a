/*
 * Base class for screen view models: it publishes navigation requests on one subject and derives
 * the bottom tab colors from them. Each color stream starts with its default, Dashboard active and
 * the others inactive, then recolors on every later navigation event. Because the subject does not
 * replay, events fired before a subscription are not seen by that subscription. Retirement outlook
 * availability is a static flag shared by all instances; CheckRetirementOutlookAvailable sets it
 * and the default planning handler reads it.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

using Shared.Resources.Localization;
using Shared.Source.Api.Veldania;
using Shared.Source.Analytics;
using Shared.Source.Util.Extensions;

namespace Shared.Source.App.Base
{
	public abstract class NavigationViewModel
	{
		public static string DashboardLabel => LocalizedStrings.Navigation_Dashboard_Tab_Title;
		public static string InvestmentsLabel => LocalizedStrings.Navigation_Investments_Tab_Title;
		public static string PlanningLabel => LocalizedStrings.Navigation_Planning_Tab_Title;

		public static ButtonColors ActiveTabButtonColor => ButtonColors.Blue;
		public static ButtonColors InactiveTabButtonColor => ButtonColors.Grey;

		protected readonly IAnalyticsController _analytics;
		/// <summary>
		/// False until CheckRetirementOutlookAvailable sees a plan; every subclass instance reads
		/// and writes this same value.
		/// </summary>
		private static bool _retirementOutlookIsAvailable = false;

		public struct NavigationEventData
		{
			public NavigationDestinations Destination;
			public object? Extra;
		}

		public enum ButtonColors
		{
			Blue,
			Grey
		}

		private readonly Subject<NavigationEventData> _navEventSubject = new Subject<NavigationEventData>();
		public IObservable<NavigationEventData> NavEvent => _navEventSubject;

		public readonly IObservable<ButtonColors> DashboardButtonColor;
		public readonly IObservable<ButtonColors> InvestmentsButtonColor;
		public readonly IObservable<ButtonColors> PlanningButtonColor;

		// Initialize common properties
		protected NavigationViewModel(IAnalyticsController analytics)
		{
			_analytics = analytics;

			DashboardButtonColor = NavEvent.Select(it => it.Destination)
				.Select(it => it == NavigationDestinations.Dashboard)
				.Select(it => it ? ActiveTabButtonColor : InactiveTabButtonColor)
				.StartWith(ActiveTabButtonColor);

			InvestmentsButtonColor = NavEvent.Select(it => it.Destination)
				.Select(it => it == NavigationDestinations.AssetAllocation)
				.Select(it => it ? ActiveTabButtonColor : InactiveTabButtonColor)
				.StartWith(InactiveTabButtonColor);

			// Planning counts as active for any of these three destinations, so a
			// FinancialLiteracy event turns Planning blue and Dashboard grey.
			PlanningButtonColor = NavEvent.Select(it => it.Destination)
				.Select(it => it == NavigationDestinations.RetirementOutlookCalculator || it == NavigationDestinations.RetirementOutlookSalaryGate || it == NavigationDestinations.FinancialLiteracy)
				.Select(it => it ? ActiveTabButtonColor : InactiveTabButtonColor)
				.StartWith(InactiveTabButtonColor);

		}

		protected static void CheckRetirementOutlookAvailable(IVeldaniaRepository veldaniaRepository)
		{
			// The selected plan id is read again for each dashboard emission. Emissions without a
			// matching plan are filtered out, so the flag keeps its last value rather than being
			// reset.
			veldaniaRepository.GetDashboardDataObservable()
								.Select(it => it.SelectPlan(veldaniaRepository.GetSelectedPlanIid()))
								.FilterNonNull()
								.Select(it => it.ShouldShowRetirementOutlook)
								.SafeSubscribe(it => _retirementOutlookIsAvailable = it);
		}

		protected void FireNavEvent(NavigationDestinations destination)
		{
			// Extra stays null in this overload.
			_navEventSubject.OnNext(new NavigationEventData
			{
				Destination = destination
			});
		}

		protected void FireNavEvent(NavigationDestinations destination, object extra)
		{
			_navEventSubject.OnNext(new NavigationEventData
			{
				Destination = destination,
				Extra = extra
			});
		}

		public virtual void HandleDashboardButtonPressed()
		{
			_analytics.FireEvent(AnalyticsEvent.TrayDashboard);
			FireNavEvent(NavigationDestinations.Dashboard);
		}

		public virtual void HandleInvestmentsButtonPressed()
		{
			_analytics.FireEvent(AnalyticsEvent.TrayMyInvestments);
			FireNavEvent(NavigationDestinations.AssetAllocation);
		}

		public virtual void HandlePlanningButtonPressed()
		{
			_analytics.FireEvent(AnalyticsEvent.TrayPlanning);
			// Reads the flag as last set, so a press before any plan has arrived goes to
			// FinancialLiteracy.
			if (_retirementOutlookIsAvailable)
				FireNavEvent(NavigationDestinations.RetirementOutlookSalaryGate);
			else
				FireNavEvent(NavigationDestinations.FinancialLiteracy);
		}
	}
}
