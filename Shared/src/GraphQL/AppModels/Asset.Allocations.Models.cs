/*
 * Turns the asset-allocation API response into app models: plans, each with top categories, sub
 * categories and funds, where a fund can nest sub funds. The public FromApiData is the entry point
 * and calls a private FromApiData overload for each level, with C# picking each overload from the
 * element type of the list being mapped. Category and type strings go through MapEnum into
 * nullable enum properties. Every list the response leaves out becomes an empty list rather than
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Source.Util.Extensions;

namespace Shared.Source.GraphQL.AppModels
{
	public class AssetAllocationsModel
	{
		public List<Plan> Plans { get; private set; }

		public static AssetAllocationsModel FromApiData(
			Shared.Source.GraphQL.ResponseModels.AssetAllocationsResponse.AssetAllocationsResponse apiData)
		{
			AssetAllocationsModel model = new AssetAllocationsModel();
			// If the response, its data, its plans or their node list is null, the whole ?. chain
			// stops before Select and the ?? supplies an empty list, so missing data never leaves
			// Plans null.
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

		/// <summary>
		/// A plan without CurrentInvestments gets an empty category list.
		/// </summary>
		private static Plan FromApiData(Shared.Source.GraphQL.ResponseModels.AssetAllocationsResponse.Employee apiData)
		{
			return new Plan
			{
				IId = apiData.IId,
				CurrentInvestments = apiData.CurrentInvestments?.Select(FromApiData).ToListOrEmpty() ?? new List<TopCategory>(),
			};
		}

		private static TopCategory FromApiData(Shared.Source.GraphQL.ResponseModels.AssetAllocationsResponse.TopCategory apiData)
		{
			return new TopCategory
			{
				Category = apiData.Category.MapEnum<AssetTopCategory>(),
				Balance = apiData.Balance,
				SubCategories = apiData.SubCategories?.Select(FromApiData).ToListOrEmpty() ?? new List<SubCategory>(),
			};
		}

		private static SubCategory FromApiData(Shared.Source.GraphQL.ResponseModels.AssetAllocationsResponse.SubCategory apiData)
		{
			return new SubCategory
			{
				Category = apiData.Category.MapEnum<SubAssetCategory>(),
				Funds = apiData.Funds?.Select(FromApiData).ToListOrEmpty() ?? new List<Fund>(),
			};
		}

		/// <summary>
		/// Sub funds are mapped by this same overload, so nesting of any depth is copied; a fund
		/// without SubFunds gets an empty list.
		/// </summary>
		private static Fund FromApiData(Shared.Source.GraphQL.ResponseModels.AssetAllocationsResponse.Fund apiData)
		{
			return new Fund
			{
				Id = apiData.Id,
				Name = apiData.Name,
				Balance = apiData.Balance,
				Percentage = apiData.Percentage,
				Shares = apiData.Shares,
				PriceDate = apiData.PriceDate,
				Type = apiData.Type.MapEnum<FundType>(),
				SubFunds = apiData.SubFunds?.Select(FromApiData).ToListOrEmpty() ?? new List<Fund>(),
			};
		}

		public class Plan
		{
			public long IId { get; internal set; }

			public List<TopCategory> CurrentInvestments { get; internal set; }
		}

		/// <summary>
		/// Balance is the category's share of the account, as a fraction.
		/// </summary>
		public class TopCategory
		{
			public AssetTopCategory? Category { get; set; }
			public decimal Balance { get; set; }
			public List<SubCategory> SubCategories { get; set; }
		}

		public class SubCategory
		{
			public SubAssetCategory? Category { get; set; }
			public List<Fund> Funds { get; set; }
		}

		/// <summary>
		/// Balance is in dollars and Percentage the fund's share of the account, as a fraction.
		/// </summary>
		public class Fund
		{
			public string Id { get; set; }
			public string Name { get; set; }
			public decimal? Balance { get; set; }
			public decimal? Percentage { get; set; }
			public decimal? Shares { get; set; }
			public DateTime? PriceDate { get; set; }
			public FundType? Type { get; set; }
			public List<Fund> SubFunds { get; set; }
		}

		/// <summary>
		/// Filled by MapEnum from the API's category strings; this enum is separate from
		/// FundDetailsModel.AssetTopCategory, whose members are cased differently, so a value of
		/// one is not a value of the other.
		/// </summary>
		public enum AssetTopCategory
		{
			Balanced,
			Bond,
			Capitalpreservation,
			Other,
			Stock,
		}

		public enum SubAssetCategory
		{
			Annuity,
			Brokerageaccount,
			Companystock,
			Globalstock,
			Highyieldbond,
			Inflationprotectedbond,
			Insurance,
			Internationalbond,
			Internationalstock,
			Moneymarket,
			Nontraditionalequity,
			Other,
			Regionalstock,
			Sectorstock,
			Stablevalue,
			Targetdate,
			Targetrisk,
			Unclassified,
			Usbond,
			Usstock,
		}

		public enum FundType
		{
			Companystock,
			Companystockcashfund,
			Companystockpendingfund,
			Core,
			Default,
			Model,
			Pendingfund,
			Selfdirectedbrokerage,
			Selfdirectedbrokeragecash,
			Selfdirectedbrokerageinvestment,
			Selfdirectedbrokeragepending,
			Subfund,
			Unitizedcompanystock,
		}
	}
}
