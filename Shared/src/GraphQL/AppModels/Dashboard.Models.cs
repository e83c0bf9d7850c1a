/*
 * Turns the dashboard API response into a list of plans, each with its conversion state, a
 * retirement outlook flag, a fund disclaimer and a brand. When the response, its data, its plans
 * or their node list is missing, the ?. chain stops before Select and the ?? supplies an empty
 * Plans list.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Source.Util.Extensions;

namespace Shared.Source.GraphQL.AppModels
{
	public class DashboardModel
	{
		public List<Plan> Plans { get; private set; }

		public static DashboardModel FromApiData(
			Shared.Source.GraphQL.ResponseModels.DashboardResponse.DashboardResponse apiData)
		{
			DashboardModel model = new DashboardModel();
			model.Plans =
				apiData
				?.Data
				?.Plans
				?.Nodes
					.Select(FromApiData)
					.ToListOrEmpty()
				?? new List<Plan>();
			return model;
		}

		private static Plan FromApiData(Shared.Source.GraphQL.ResponseModels.DashboardResponse.Employee apiData)
		{
			// ShouldShowRetirementOutlook is true only when the card list contains
			// Retirementoutlook; a null card list gives false.
			return new Plan
			{
				IId = apiData.IId,
				PlanIsInConversion = apiData.PlanIsInConversion,
				ShouldShowRetirementOutlook = apiData.DashboardCards?.Contains(
					Shared.Source.GraphQL.ResponseModels.DashboardResponse.DashboardCardEnum.Retirementoutlook) ?? false,
				FundDisclaimer = apiData.FundDisclaimer,
				BrandIdentifier = apiData.BrandIdentifier.MapNonNullableEnum<BrandIdentifier>(),
			};
		}

		public class Plan
		{
			public long IId { get; internal set; }
			public bool PlanIsInConversion { get; internal set; }
			public bool ShouldShowRetirementOutlook { get; internal set; }

			/// <summary>
			/// HTML shown from the fund details screen of the Mutual brand.
			/// </summary>
			public string FundDisclaimer { get; internal set; }

			public BrandIdentifier BrandIdentifier { get; internal set; }
		}

		/// <summary>
		/// Filled by MapNonNullableEnum, so Plan.BrandIdentifier is a plain enum rather than a
		/// nullable one.
		/// </summary>
		public enum BrandIdentifier
		{
			Alletro,
			Employeemobile,
			Fisher,
			Evvinia,
			Ml,
			Mutual,
			Fenrevo,
			Pritatra401K,
			Solvelio,
			Synergy,
			Vanguard,
		}
	}
}
