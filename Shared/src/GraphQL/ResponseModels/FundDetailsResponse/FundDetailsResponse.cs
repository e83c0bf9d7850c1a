/*
 * Models the JSON reply to the fund-details query for one investment option in one plan. It covers
 * the option's classification, rating, description, links, disclaimers, rows of past performance
 * and price, and, for models, the target makeup and rebalance dates. Every enum property here is
 * non-nullable, unlike in the investments list, so a key missing from the reply leaves the enum's
 * first member instead of null. Each enum hands EnumConverter a member name as its constructor
 * argument.
 */
using Shared.Source.Api.Support;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Shared.Source.GraphQL.ResponseModels.FundDetailsResponse
{
    [JsonConverter(typeof(EnumConverter), "Other")]
    public enum AssetTopCategory { Balanced, Bond, Capitalpreservation, Other, Stock }

    /// <summary>
    /// Newtonsoft builds EnumConverter with "Standard", which is a member of this enum.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Standard")]
    public enum FundPerformanceClass { Etf, Moneymarket, Standard, Targetdate }

    [JsonConverter(typeof(EnumConverter), "Default")]
    public enum FundType { Companystock, Companystockcashfund, Companystockpendingfund, Core, Default, Model, Pendingfund, Selfdirectedbrokerage, Selfdirectedbrokeragecash, Selfdirectedbrokerageinvestment, Selfdirectedbrokeragepending, Subfund, Unitizedcompanystock }

    [JsonConverter(typeof(EnumConverter), "NoRebalance")]
    public enum ModelRebalanceFrequency { Annually, Monthly, Norebalance, Quarterly, Semiannually }

    [JsonConverter(typeof(EnumConverter), "Unknown")]
    public enum MorningstarRating { Fivestar, Fourstar, Norating, Onestar, Threestar, Twostar, Unknown }

    /// <summary>
    /// PerformanceTimeFrame and PerformanceType together label each PerformanceDetail row.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Other")]
    public enum PerformanceTimeFrame { Month, Other, Quarter }

    [JsonConverter(typeof(EnumConverter), "Other")]
    public enum PerformanceType { Companystock, Market, Nav, Other }

    [JsonConverter(typeof(EnumConverter), "Unclassified")]
    public enum SubAssetCategory { Annuity, Brokerageaccount, Companystock, Globalstock, Highyieldbond, Inflationprotectedbond, Insurance, Internationalbond, Internationalstock, Moneymarket, Nontraditionalequity, Other, Regionalstock, Sectorstock, Stablevalue, Targetdate, Targetrisk, Unclassified, Usbond, Usstock }

    public class FundDetailsResponse
    {
        public FundDetailsData Data { get; set; }
    }

    public class FundDetailsData
    {
        public EmployeeConnection Plans { get; set; }
    }

    public class EmployeeConnection
    {
        public List<Employee> Nodes { get; set; }
    }

    /// <summary>
    /// The member's account in one plan with the one investment option asked for.
    /// </summary>
    public class Employee
    {
        public long IId { get; set; }
        public InvestmentOption InvestmentOption { get; set; }
    }

    /// <summary>
    /// Price and PriceDate are filled for funds other than models; TargetSubFundComposition and
    /// RebalanceDetails for models.
    /// </summary>
    public class InvestmentOption
    {
        public string Ticker { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Not nullable: a reply without this key yields Companystock, the first member, not
        /// Default.
        /// </summary>
        public FundType Type { get; set; }
        public AssetTopCategory AssetTopCategory { get; set; }
        public SubAssetCategory SubAssetCategory { get; set; }
        /// <summary>
        /// Not nullable, so a reply without this key gives Fivestar, the enum's first member, not
        /// Unknown.
        /// </summary>
        public MorningstarRating MorningstarRating { get; set; }
        public string MorningstarSecondaryBenchmark { get; set; }
        public string Description { get; set; }
        public decimal? ExpenseRatio { get; set; }
        /// <summary>
        /// Rows are told apart by their Type and TimeFrame, and this model does not require one row
        /// per pair.
        /// </summary>
        public List<PerformanceDetail> PastPerformance { get; set; }
        public DateTime? InceptionDate { get; set; }
        public FundPerformanceClass FundPerformanceClass { get; set; }
        public string DalviTecFundLinkUrl { get; set; }
        public string ProspectusUrl { get; set; }
        public string FactSheetUrl { get; set; }
        /// <summary>
        /// A List here, while the investments model uses a string array for its disclaimers.
        /// </summary>
        public List<string> Disclaimers { get; set; }
        /// <summary>
        /// Not nullable, so when the reply omits it, as the summary says happens for models, it
        /// reads 0, while the nullable PriceDate stays null.
        /// </summary>
        public decimal Price { get; set; }
        public DateTime? PriceDate { get; set; }
        /// <summary>
        /// For models only, per the summary; for other funds it is null when the reply leaves it
        /// out.
        /// </summary>
        public List<PercentageByTopCategory> TargetSubFundComposition { get; set; }
        /// <summary>
        /// Null when the reply omits the object. Its two dates are not nullable, so once the object
        /// is present each date holds a value, DateTime.MinValue if its own key is missing.
        /// </summary>
        public RebalanceDetails RebalanceDetails { get; set; }
    }

    public class PerformanceDetail
    {
        public PerformanceType Type { get; set; }
        public PerformanceTimeFrame TimeFrame { get; set; }
        public DateTime? AsOfDate { get; set; }
        /// <summary>
        /// Every figure in a row is nullable, so a row can carry only the fields that apply to its
        /// Type and TimeFrame.
        /// </summary>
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
        /// <summary>
        /// The seven-day yield has its own as-of date, separate from AsOfDate above.
        /// </summary>
        public decimal? SevenDayYieldPercentage { get; set; }
        public DateTime? SevenDayYieldAsOfDate { get; set; }
    }

    /// <summary>
    /// Percentage is a fraction of the model.
    /// </summary>
    public class PercentageByTopCategory
    {
        /// <summary>
        /// A missing key gives Balanced and a Percentage of 0. A Percentage of 0.6 means 60 percent
        /// of the model, and nothing here checks that the entries add up to 1.
        /// </summary>
        public AssetTopCategory TopCategory { get; set; }
        public decimal Percentage { get; set; }
    }

    public class RebalanceDetails
    {
        public DateTime LastRebalanceDate { get; set; }
        public DateTime NextRebalanceDate { get; set; }
    }
}
