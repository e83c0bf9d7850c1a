/*
 * Turns the savings-rate API response into app models: each plan node becomes a Plan and each of
 * its deferrals a Deferral, through the overloads of FromApiData. A missing response part gives an
 * empty list instead of null.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Source.Util.Extensions;

namespace Shared.Source.GraphQL.AppModels
{
	public class SavingsRateModel
	{
		public List<Plan> Plans { get; private set; }

		public static SavingsRateModel FromApiData(
			Shared.Source.GraphQL.ResponseModels.SavingsRateResponse.SavingsRateResponse apiData)
		{
			SavingsRateModel model = new SavingsRateModel();
			// The ?. chain gives null when the response, its Data or its Plans is null, and ??
			// then gives an empty list.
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

		private static Plan FromApiData(Shared.Source.GraphQL.ResponseModels.SavingsRateResponse.Employee apiData)
		{
			return new Plan
			{
				IId = apiData.IId,
				Deferrals = apiData.Deferrals?.Select(FromApiData).ToListOrEmpty() ?? new List<Deferral>(),
			};
		}

		private static Deferral FromApiData(Shared.Source.GraphQL.ResponseModels.SavingsRateResponse.Deferral apiData)
		{
			return new Deferral
			{
				TaxType = apiData.TaxType.MapEnum<DeferralTaxType>() ?? DeferralTaxType.Unknown,
				DollarAmount = apiData.DollarAmount,
				PercentageAmount = apiData.PercentageAmount,
			};
		}

		public class Plan
		{
			public long IId { get; internal set; }

			public List<Deferral> Deferrals { get; internal set; }
		}

		public class Deferral
		{
			public DeferralTaxType TaxType { get; set; }
			public decimal DollarAmount { get; set; }
			public decimal PercentageAmount { get; set; }
		}

		public enum DeferralTaxType
		{
			AfterTax,
			PreTax,
			Roth,
			Unknown,
		}
	}
}
