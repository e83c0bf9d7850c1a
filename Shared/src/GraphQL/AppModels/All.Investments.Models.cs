using Newtonsoft.Json;
using Shared.Source.GraphQL.ResponseModels.AllInvestmentsResponse;
using Shared.Source.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using static Shared.Source.GraphQL.AppModels.AllInvestmentsModel;

namespace Shared.Source.GraphQL.AppModels
{
    /// <summary>
    /// The GraphQL investments response converted into plans, with investments grouped by top
    /// category and then by sub category.
    /// </summary>
    public class AllInvestmentsModel
    {
        public List<Plan> Plans { get; private set; }

        /// <summary>
        /// Returns a model with an empty Plans list when the response, its Data, Plans or Nodes is
        /// null. The null-conditional chain then skips Select and ToListOrEmpty entirely, and the
        /// ?? supplies the list.
        /// </summary>
        public static AllInvestmentsModel FromApiData(
            Shared.Source.GraphQL.ResponseModels.AllInvestmentsResponse.AllInvestmentsResponse apiData)
        {
            AllInvestmentsModel model = new AllInvestmentsModel();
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
        /// All overloads share the name FromApiData, and each Select(FromApiData) picks one by
        /// element type. Changing a parameter type therefore silently redirects those method
        /// groups. InvestmentOptions must be non-null. A null AvailableInvestmentsByTopCategories
        /// makes Select throw ArgumentNullException.
        /// </summary>
        private static Plan FromApiData(Employee apiData)
        {
            return new Plan
            {
                IId = apiData.IId,
                AvailableInvestmentsPerformanceDisclaimers
                        = apiData.InvestmentOptions.AvailableInvestmentsPerformanceDisclaimers,
                CurrentInvestments =
                    apiData
                        .InvestmentOptions
                        .AvailableInvestmentsByTopCategories
                        .Select(FromApiData)
                        .ToListOrEmpty(),
            };
        }

        /// <summary>
        /// Response types are fully qualified because the nested types of this class share their
        /// names.
        /// </summary>
        private static InvestmentsByTopCategory FromApiData(
            Shared.Source.GraphQL.ResponseModels.AllInvestmentsResponse.InvestmentsByTopCategory apiData)
        {
            return new InvestmentsByTopCategory
            {
                AssetTopCategory =
                    apiData.AssetTopCategory.MapNonNullableEnum<AssetTopCategory>(),
                InvestmentsBySubCategories =
                    apiData
                        .InvestmentsBySubCategories
                        .Select(FromApiData)
                        .ToListOrEmpty(),
            };
        }

        private static InvestmentsBySubCategory FromApiData(
            Shared.Source.GraphQL.ResponseModels.AllInvestmentsResponse.InvestmentsBySubCategory apiData)
        {
            return new InvestmentsBySubCategory
            {
                AssetSubCategory = apiData.AssetSubCategory.MapNonNullableEnum<SubAssetCategory>(),
                Investments = apiData.Investments.Select(FromApiData).ToListOrEmpty(),
            };
        }

        private static IInvestment FromApiData(
            Shared.Source.GraphQL.ResponseModels.AllInvestmentsResponse.IInvestment apiData)
        {
            // Rating and type are never left null here: a value that does not map becomes Unknown
            // or Default.
            return new Investment
            {
                Id = apiData.Id,
                Name = apiData.Name,
                ExpenseRatio = apiData.ExpenseRatio,
                InceptionDate = apiData.InceptionDate,
                MorningstarRating = apiData.MorningstarRating.MapEnum<MorningstarRating>() ?? MorningstarRating.Unknown,
                MorningstarSecondaryBenchmark = apiData.MorningstarSecondaryBenchmark,
                Performance = FromApiData(apiData.Performance),
                Type = apiData.Type.MapEnum<FundType>() ?? FundType.Default,
            };
        }

        private static InvestmentPerformanceSummary FromApiData(
            Shared.Source.GraphQL.ResponseModels.AllInvestmentsResponse.InvestmentPerformanceSummary apiData)
        {
            return new InvestmentPerformanceSummary
            {
                AsOfDate = apiData.AsOfDate,
                FiveYearsPercentage = apiData.FiveYearsPercentage,
                OneYearPercentage = apiData.OneYearPercentage,
                SinceInceptionPercentage = apiData.SinceInceptionPercentage,
                TenYearsPercentage = apiData.TenYearsPercentage,
                YearToDatePercentage = apiData.YearToDatePercentage,
            };
        }

        public class Plan
        {
            public long IId { get; internal set; }

            public string[] AvailableInvestmentsPerformanceDisclaimers { get; set; }

            public List<InvestmentsByTopCategory> CurrentInvestments { get; internal set; }
        }

        public class InvestmentsByTopCategory
        {
            public AssetTopCategory AssetTopCategory { get; set; }

            public List<InvestmentsBySubCategory> InvestmentsBySubCategories { get; set; }
        }

        public class InvestmentsBySubCategory
        {
            public SubAssetCategory AssetSubCategory { get; set; }

            public List<IInvestment> Investments { get; set; }
        }

        public class Investment : IInvestment
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public decimal? ExpenseRatio { get; set; }
            public DateTime? InceptionDate { get; set; }
            public MorningstarRating? MorningstarRating { get; set; }
            public string MorningstarSecondaryBenchmark { get; set; }
            public FundType? Type { get; set; }
            public InvestmentPerformanceSummary Performance { get; set; }
        }

        public interface IInvestment
        {
            string Id { get; set; }
            string Name { get; set; }
            decimal? ExpenseRatio { get; set; }
            DateTime? InceptionDate { get; set; }
            MorningstarRating? MorningstarRating { get; set; }
            string MorningstarSecondaryBenchmark { get; set; }
            FundType? Type { get; set; }
            InvestmentPerformanceSummary Performance { get; set; }
        }

        public class InvestmentPerformanceSummary
        {
            public DateTime? AsOfDate { get; set; }
            public decimal? FiveYearsPercentage { get; set; }
            public decimal? OneYearPercentage { get; set; }
            public decimal? SinceInceptionPercentage { get; set; }
            public decimal? TenYearsPercentage { get; set; }
            public decimal? YearToDatePercentage { get; set; }
        }

        /// <summary>
        /// Numeric values follow declaration order, so inserting a member in the middle shifts
        /// every later value. FundType here has members that AllFundsModel.FundType lacks.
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

        /// <summary>
        /// Unknown is the fallback assigned when MapEnum yields no value.
        /// </summary>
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
    }
}
