/*
 * Models the JSON reply to the asset-allocation query. For each plan, an Employee lists its
 * current holdings grouped into top categories, each with its share of the account, then into sub
 * categories, then into funds, and a fund may nest further funds in SubFunds. These enums are
 * separate types from the enums with the same names in the other response namespaces, so values
 * cannot pass between the models without a conversion.
 */
using Shared.Source.Api.Support;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Shared.Source.GraphQL.ResponseModels.AssetAllocationsResponse
{
    [JsonConverter(typeof(EnumConverter), "Other")]
    public enum AssetTopCategory { Balanced, Bond, Capitalpreservation, Other, Stock }

    /// <summary>
    /// Unlike the FundType enums in the investments and fund-details models, this one passes no
    /// constructor argument to EnumConverter.
    /// </summary>
    [JsonConverter(typeof(EnumConverter))]
    public enum FundType { Companystock, Companystockcashfund, Companystockpendingfund, Core, Default, Model, Pendingfund, Selfdirectedbrokerage, Selfdirectedbrokeragecash, Selfdirectedbrokerageinvestment, Selfdirectedbrokeragepending, Subfund, Unitizedcompanystock }

    [JsonConverter(typeof(EnumConverter), "Unclassified")]
    public enum SubAssetCategory { Annuity, Brokerageaccount, Companystock, Globalstock, Highyieldbond, Inflationprotectedbond, Insurance, Internationalbond, Internationalstock, Moneymarket, Nontraditionalequity, Other, Regionalstock, Sectorstock, Stablevalue, Targetdate, Targetrisk, Unclassified, Usbond, Usstock }

    public class AssetAllocationsResponse
    {
        public AssetAllocationsData Data { get; set; }
    }

    public class AssetAllocationsData
    {
        public EmployeeConnection Plans { get; set; }
    }

    public class EmployeeConnection
    {
        public List<Employee> Nodes { get; set; }
    }

    /// <summary>
    /// The member's account in one plan with what it holds, by top category.
    /// </summary>
    public class Employee
    {
        public long IId { get; set; }
        public List<TopCategory> CurrentInvestments { get; set; }
    }

    /// <summary>
    /// Balance is the category's share of the account, as a fraction.
    /// </summary>
    public class TopCategory
    {
        /// <summary>
        /// Nullable, so a missing category stays null. The Balance beside it is not nullable, so it
        /// becomes 0 when its key is absent, and a value of 0.25 means a quarter of the account,
        /// not 25 percent.
        /// </summary>
        public AssetTopCategory? Category { get; set; }
        public decimal Balance { get; set; }
        public List<SubCategory> SubCategories { get; set; }
    }

    public class SubCategory
    {
        public SubAssetCategory? Category { get; set; }
        public List<Fund> Funds { get; set; }
    }

    public class Fund
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public decimal? Balance { get; set; }
        public decimal? Percentage { get; set; }
        public decimal? Shares { get; set; }
        public DateTime? PriceDate { get; set; }
        public FundType? Type { get; set; }
        /// <summary>
        /// Recursive: each sub fund is itself a Fund and may hold SubFunds of its own, so any walk
        /// of the tree meets null lists as well as empty ones.
        /// </summary>
        public List<Fund> SubFunds { get; set; }
    }
}
