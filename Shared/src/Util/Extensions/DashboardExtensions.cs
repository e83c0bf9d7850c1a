using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Shared.Source.GraphQL.AppModels;

namespace Shared.Source.Util.Extensions
{
	public static class DashboardExtensions
	{
		/// <summary>
		/// The plan with the given id, or null when the dashboard has none.
		/// </summary>
		public static DashboardModel.Plan? SelectPlan(this DashboardModel dashboard, long planIid)
		{
			return dashboard.Plans?.FirstOrDefault(plan => plan.IId == planIid);
		}

		/// <summary>
		/// Emits the plan with the given id of every dashboard; dashboards without it emit nothing.
		/// </summary>
		public static IObservable<DashboardModel.Plan> SelectPlan(this IObservable<DashboardModel> dashboards, long planIid)
		{
			return dashboards.Select(it => it.SelectPlan(planIid)).FilterNonNull();
		}

		public static IObservable<DashboardModel.BrandIdentifier> SelectBrand(this IObservable<DashboardModel.Plan> plans)
		{
			return plans.Select(plan => plan.BrandIdentifier);
		}

		public static IObservable<IBrand> MapBrand(this IObservable<DashboardModel.BrandIdentifier> brandIdentifiers, IBrandingHelper brandingHelper)
		{
			return brandIdentifiers.Select(brandingHelper.MapBrand);
		}

		/// <summary>
		/// Drops null plans and puts the plans in conversion last, keeping the order otherwise, so
		/// the first plan is one the member can use whenever there is one.
		/// </summary>
		public static IEnumerable<DashboardModel.Plan> FilterAndSort(this IEnumerable<DashboardModel.Plan>? plans)
		{
			return plans.ToListOrEmpty().FilterNonNull().OrderBy(plan => plan.PlanIsInConversion);
		}

		/// <summary>
		/// The brand identifier's name, as reported to analytics.
		/// </summary>
		public static string GetBrandName(this DashboardModel.Plan plan)
		{
			return plan.BrandIdentifier.ToString();
		}
	}
}
