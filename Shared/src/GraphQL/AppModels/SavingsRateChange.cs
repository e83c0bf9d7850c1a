using System.Collections.Generic;

namespace Shared.Source.GraphQL.AppModels
{
	/// <summary>
	/// The rates the member set against the ones the plan had, one per deferral tax type.
	/// </summary>
	public class SavingsRateChange
	{
		public List<SavingsRate> SavingsRates { get; set; }

		public class SavingsRate
		{
			public SavingsRateModel.DeferralTaxType DeferralTaxType { get; set; }
			public decimal Value { get; set; }
			public decimal PreviousValue { get; set; }
			public bool Changed { get; set; }
		}
	}
}
