/*
 * Turns the fund details API response into one fund model for the first plan in the response. The
 * private FromApiData for investment options picks the concrete class from the fund type: model
 * funds get their target mix by top category and their rebalance dates, and all other funds get a
 * price and price date. Fields shared by both are then set through IPlanFund. The nested
 * performance, composition and rebalance parts are mapped by further FromApiData overloads, each
 * chosen by its parameter type. Enum strings from the API go through MapNonNullableEnum into the
 * enums nested here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Source.Util.Extensions;

namespace Shared.Source.GraphQL.AppModels
{
	public class FundDetailsModel
	{
		/// <summary>
		/// A PlanModelFund for a model, a PlanFund otherwise; null when the plan has no such fund.
		/// </summary>
		public IPlanFund Fund { get; private set; }

		public static FundDetailsModel FromApiData(
			Shared.Source.GraphQL.ResponseModels.FundDetailsResponse.FundDetailsResponse apiData)
		{
			FundDetailsModel model = new FundDetailsModel();
			// Only the first plan node is read; a missing or empty node list, or a plan without an
			// investment option, leaves Fund null.
			var investmentOption = apiData?.Data?.Plans?.Nodes?.FirstOrDefault()?.InvestmentOption;
			model.Fund = investmentOption == null ? null : FromApiData(investmentOption);
			return model;
		}

		private static IPlanFund FromApiData(
			Shared.Source.GraphQL.ResponseModels.FundDetailsResponse.InvestmentOption apiData)
		{
			// The type is mapped first because it decides which class is built: Model builds
			// PlanModelFund, and every other type builds PlanFund.
			var type = apiData.Type.MapNonNullableEnum<FundType>();
			// The cast on the second branch gives the conditional expression a common type, since
			// neither class converts to the other. A missing TargetSubFundComposition becomes an
			// empty list, while missing RebalanceDetails stay null.
			IPlanFund fund = type == FundType.Model
				? new PlanModelFund
				{
					TargetSubFundComposition = apiData.TargetSubFundComposition?.Select(FromApiData).ToListOrEmpty()
						?? new List<PercentageByTopCategory>(),
					RebalanceDetails = apiData.RebalanceDetails == null ? null : FromApiData(apiData.RebalanceDetails),
				}
				: (IPlanFund)new PlanFund
				{
					Price = apiData.Price,
					PriceDate = apiData.PriceDate,
				};
			// Shared fields are set after construction through the interface, so both classes get
			// them from one list of assignments; a member added to IPlanFund needs its assignment
			// here.
			fund.Ticker = apiData.Ticker;
			fund.Name = apiData.Name;
			fund.Type = type;
			fund.AssetTopCategory = apiData.AssetTopCategory.MapNonNullableEnum<AssetTopCategory>();
			fund.SubAssetCategory = apiData.SubAssetCategory.MapNonNullableEnum<SubAssetCategory>();
			fund.MorningstarRating = apiData.MorningstarRating.MapNonNullableEnum<MorningstarRating>();
			fund.MorningstarSecondaryBenchmark = apiData.MorningstarSecondaryBenchmark;
			fund.Description = apiData.Description;
			fund.ExpenseRatio = apiData.ExpenseRatio;
			// Unlike the target mix, PastPerformance and Disclaimers have no empty-list fallback:
			// when the response lacks them, the ?. chain yields null.
			fund.PastPerformance = apiData.PastPerformance?.Select(FromApiData).ToListOrEmpty();
			fund.InceptionDate = apiData.InceptionDate;
			fund.FundPerformanceClass = apiData.FundPerformanceClass.MapNonNullableEnum<FundPerformanceClass>();
			// LinksRow reads FactSheetUrl and ProspectusUrl from the fund to decide which links to
			// show.
			fund.DalviTecFundLinkUrl = apiData.DalviTecFundLinkUrl;
			fund.ProspectusUrl = apiData.ProspectusUrl;
			fund.FactSheetUrl = apiData.FactSheetUrl;
			fund.Disclaimers = apiData.Disclaimers?.ToList();
			return fund;
		}

		/// <summary>
		/// Copies one performance entry field by field; only Type and TimeFrame are converted, and
		/// all prices, percentages and dates pass through unchanged, nulls included.
		/// </summary>
		private static PerformanceDetail FromApiData(
			Shared.Source.GraphQL.ResponseModels.FundDetailsResponse.PerformanceDetail apiData)
		{
			return new PerformanceDetail
			{
				Type = apiData.Type.MapNonNullableEnum<PerformanceType>(),
				TimeFrame = apiData.TimeFrame.MapNonNullableEnum<PerformanceTimeFrame>(),
				AsOfDate = apiData.AsOfDate,
				FiftyTwoWeekHighPrice = apiData.FiftyTwoWeekHighPrice,
				FiftyTwoWeekLowPrice = apiData.FiftyTwoWeekLowPrice,
				OneMonthPercentage = apiData.OneMonthPercentage,
				ThreeMonthsPercentage = apiData.ThreeMonthsPercentage,
				YearToDatePercentage = apiData.YearToDatePercentage,
				OneYearPercentage = apiData.OneYearPercentage,
				ThreeYearsPercentage = apiData.ThreeYearsPercentage,
				FiveYearsPercentage = apiData.FiveYearsPercentage,
				TenYearsPercentage = apiData.TenYearsPercentage,
				SinceInceptionPercentage = apiData.SinceInceptionPercentage,
				SevenDayYieldPercentage = apiData.SevenDayYieldPercentage,
				SevenDayYieldAsOfDate = apiData.SevenDayYieldAsOfDate,
			};
		}

		/// <summary>
		/// Maps one target-mix entry; the category goes through MapNonNullableEnum like the other
		/// enums, and Percentage is copied without scaling.
		/// </summary>
		private static PercentageByTopCategory FromApiData(
			Shared.Source.GraphQL.ResponseModels.FundDetailsResponse.PercentageByTopCategory apiData)
		{
			return new PercentageByTopCategory
			{
				TopCategory = apiData.TopCategory.MapNonNullableEnum<AssetAllocationsModel.AssetTopCategory>(),
				Percentage = apiData.Percentage,
			};
		}

		/// <summary>
		/// Called only when the response has rebalance details, so apiData is not null here.
		/// </summary>
		private static RebalanceDetails FromApiData(
			Shared.Source.GraphQL.ResponseModels.FundDetailsResponse.RebalanceDetails apiData)
		{
			return new RebalanceDetails
			{
				LastRebalanceDate = apiData.LastRebalanceDate,
				NextRebalanceDate = apiData.NextRebalanceDate,
			};
		}

		/// <summary>
		/// Common shape of both fund classes, so code that reads a fund can use these members
		/// without knowing whether it is a model.
		/// </summary>
		public interface IPlanFund
		{
			string Ticker { get; set; }
			string Name { get; set; }
			FundType Type { get; set; }
			AssetTopCategory AssetTopCategory { get; set; }
			SubAssetCategory SubAssetCategory { get; set; }
			MorningstarRating MorningstarRating { get; set; }
			string MorningstarSecondaryBenchmark { get; set; }
			string Description { get; set; }
			decimal? ExpenseRatio { get; set; }
			List<PerformanceDetail> PastPerformance { get; set; }
			DateTime? InceptionDate { get; set; }
			FundPerformanceClass FundPerformanceClass { get; set; }
			string DalviTecFundLinkUrl { get; set; }
			string ProspectusUrl { get; set; }
			string FactSheetUrl { get; set; }
			List<string> Disclaimers { get; set; }
		}

		/// <summary>
		/// Built for every fund type except Model; adds the unit price and its date.
		/// </summary>
		public class PlanFund : IPlanFund
		{
			public string Ticker { get; set; }
			public string Name { get; set; }
			public FundType Type { get; set; }
			public AssetTopCategory AssetTopCategory { get; set; }
			public SubAssetCategory SubAssetCategory { get; set; }
			public MorningstarRating MorningstarRating { get; set; }
			public string MorningstarSecondaryBenchmark { get; set; }
			public string Description { get; set; }
			public decimal? ExpenseRatio { get; set; }
			public List<PerformanceDetail> PastPerformance { get; set; }
			public DateTime? InceptionDate { get; set; }
			public FundPerformanceClass FundPerformanceClass { get; set; }
			public string DalviTecFundLinkUrl { get; set; }
			public string ProspectusUrl { get; set; }
			public string FactSheetUrl { get; set; }
			public List<string> Disclaimers { get; set; }
			public decimal Price { get; set; }
			public DateTime? PriceDate { get; set; }
		}

		/// <summary>
		/// Built for the Model type; adds the target mix and rebalance dates in place of a price.
		/// </summary>
		public class PlanModelFund : IPlanFund
		{
			public string Ticker { get; set; }
			public string Name { get; set; }
			public FundType Type { get; set; }
			public AssetTopCategory AssetTopCategory { get; set; }
			public SubAssetCategory SubAssetCategory { get; set; }
			public MorningstarRating MorningstarRating { get; set; }
			public string MorningstarSecondaryBenchmark { get; set; }
			public string Description { get; set; }
			public decimal? ExpenseRatio { get; set; }
			public List<PerformanceDetail> PastPerformance { get; set; }
			public DateTime? InceptionDate { get; set; }
			public FundPerformanceClass FundPerformanceClass { get; set; }
			public string DalviTecFundLinkUrl { get; set; }
			public string ProspectusUrl { get; set; }
			public string FactSheetUrl { get; set; }
			public List<string> Disclaimers { get; set; }
			public List<PercentageByTopCategory> TargetSubFundComposition { get; set; }
			public RebalanceDetails RebalanceDetails { get; set; }
		}

		/// <summary>
		/// One set of returns for a performance type and time frame; every figure is nullable, so a
		/// missing return stays null instead of reading as zero.
		/// </summary>
		public class PerformanceDetail
		{
			public PerformanceType Type { get; set; }
			public PerformanceTimeFrame TimeFrame { get; set; }
			public DateTime? AsOfDate { get; set; }
			public decimal? FiftyTwoWeekHighPrice { get; set; }
			public decimal? FiftyTwoWeekLowPrice { get; set; }
			public decimal? OneMonthPercentage { get; set; }
			public decimal? ThreeMonthsPercentage { get; set; }
			public decimal? YearToDatePercentage { get; set; }
			public decimal? OneYearPercentage { get; set; }
			public decimal? ThreeYearsPercentage { get; set; }
			public decimal? FiveYearsPercentage { get; set; }
			public decimal? TenYearsPercentage { get; set; }
			public decimal? SinceInceptionPercentage { get; set; }
			public decimal? SevenDayYieldPercentage { get; set; }
			public DateTime? SevenDayYieldAsOfDate { get; set; }
		}

		/// <summary>
		/// One top category of a model's target mix. It uses the asset-allocation category so that
		/// the ring chart rows map like those of My Investments. Percentage is a fraction.
		/// </summary>
		public class PercentageByTopCategory
		{
			public AssetAllocationsModel.AssetTopCategory TopCategory { get; set; }
			public decimal Percentage { get; set; }
		}

		/// <summary>
		/// Unlike most dates in this class these are not nullable, so a RebalanceDetails always
		/// holds both dates.
		/// </summary>
		public class RebalanceDetails
		{
			public DateTime LastRebalanceDate { get; set; }
			public DateTime NextRebalanceDate { get; set; }
		}

		/// <summary>
		/// These enums are separate from the same-named enums of AssetAllocationsModel, so a value
		/// of one is not a value of the other without a mapping.
		/// </summary>
		public enum AssetTopCategory
		{
			Balanced,
			Bond,
			CapitalPreservation,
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

		/// <summary>
		/// The API's Companystock is spelled CompanyStock here.
		/// </summary>
		public enum FundType
		{
			CompanyStock,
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

		public enum FundPerformanceClass
		{
			Etf,
			Moneymarket,
			Standard,
			Targetdate,
		}

		public enum MorningstarRating
		{
			Fivestar,
			Fourstar,
			Norating,
			Onestar,
			Threestar,
			Twostar,
			Unknown,
		}

		public enum PerformanceType
		{
			Companystock,
			Market,
			Nav,
			Other,
		}

		public enum PerformanceTimeFrame
		{
			Month,
			Other,
			Quarter,
		}
	}
}
