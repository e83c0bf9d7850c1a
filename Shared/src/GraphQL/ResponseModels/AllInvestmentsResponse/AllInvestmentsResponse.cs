/*
 * Models the JSON reply to the all-investments GraphQL query so that Newtonsoft.Json can fill it.
 * Data.Plans.Nodes holds one Employee per plan, and its InvestmentOptions group the available
 * investments first by top category, then by sub category, then as IInvestment entries. Each of
 * the four enums has Newtonsoft's JsonConverter attribute, so EnumConverter reads and writes it
 * and is built with a member name as its constructor argument. Most leaf values are nullable, so a
 * key that is missing from the reply leaves its property null instead of setting a default.
 */
using Shared.Source.Api.Support;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Shared.Source.GraphQL.ResponseModels.AllInvestmentsResponse
{
    /// <summary>
    /// Newtonsoft builds EnumConverter with "Default" as its constructor argument, and that string
    /// names a member of this enum; each enum in this file follows the same pattern with its own
    /// member name.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Default")]
    public enum FundType { Companystock, Companystockcashfund, Companystockpendingfund, Core, Default, Model, Pendingfund, Selfdirectedbrokerage, Selfdirectedbrokeragecash, Selfdirectedbrokerageinvestment, Selfdirectedbrokeragepending, Subfund, Unitizedcompanystock }

    [JsonConverter(typeof(EnumConverter), "Unknown")]
    public enum MorningstarRating { Fivestar, Fourstar, Norating, Onestar, Threestar, Twostar, Unknown }

    [JsonConverter(typeof(EnumConverter), "Unclassified")]
    public enum SubAssetCategory { Annuity, Brokerageaccount, Companystock, Globalstock, Highyieldbond, Inflationprotectedbond, Insurance, Internationalbond, Internationalstock, Moneymarket, Nontraditionalequity, Other, Regionalstock, Sectorstock, Stablevalue, Targetdate, Targetrisk, Unclassified, Usbond, Usstock }

    [JsonConverter(typeof(EnumConverter), "Other")]
    public enum AssetTopCategory { Balanced, Bond, Capitalpreservation, Other, Stock }

    public class AllInvestmentsResponse
    {
        public AllInvestmentsData Data { get; set; }
    }

    public class AllInvestmentsData
    {
        public EmployeeConnection Plans { get; set; }
    }

    public class EmployeeConnection
    {
        public List<Employee> Nodes { get; set; }
    }

    /// <summary>
    /// The member's account in one plan.
    /// </summary>
    public class Employee
    {
        public long IId { get; set; }
        public InvestmentOptions InvestmentOptions { get; set; }
    }

    public class InvestmentOptions
    {
        /// <summary>
        /// This is an array here, while the fund-details model keeps its disclaimers in a List; it
        /// is null if the reply omits the key.
        /// </summary>
        public string[] AvailableInvestmentsPerformanceDisclaimers { get; set; }
        public List<InvestmentsByTopCategory> AvailableInvestmentsByTopCategories { get; set; }
    }

    public class InvestmentsByTopCategory
    {
        /// <summary>
        /// Not nullable, so if the key is missing the property keeps default(AssetTopCategory),
        /// which is Balanced, the first member.
        /// </summary>
        public AssetTopCategory AssetTopCategory { get; set; }
        public List<InvestmentsBySubCategory> InvestmentsBySubCategories { get; set; }
    }

    public class InvestmentsBySubCategory
    {
        public SubAssetCategory AssetSubCategory { get; set; }
        public List<IInvestment> Investments { get; set; }
    }

    /// <summary>
    /// Named after the API's investment interface; a class so that it can be deserialized.
    /// </summary>
    public class IInvestment
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public decimal? ExpenseRatio { get; set; }
        public DateTime? InceptionDate { get; set; }
        /// <summary>
        /// Nullable here, unlike the fund-details rating, so a missing key stays null instead of
        /// becoming Fivestar.
        /// </summary>
        public MorningstarRating? MorningstarRating { get; set; }
        public string MorningstarSecondaryBenchmark { get; set; }
        public InvestmentPerformanceSummary Performance { get; set; }
        public FundType? Type { get; set; }
    }

    public class InvestmentPerformanceSummary
    {
        public DateTime? AsOfDate { get; set; }
        /// <summary>
        /// Each figure is kept exactly as the decimal the reply sends, with no scaling in this
        /// model, and is null when absent.
        /// </summary>
        public decimal? FiveYearsPercentage { get; set; }
        public decimal? OneYearPercentage { get; set; }
        public decimal? SinceInceptionPercentage { get; set; }
        public decimal? TenYearsPercentage { get; set; }
        public decimal? YearToDatePercentage { get; set; }
    }
}
