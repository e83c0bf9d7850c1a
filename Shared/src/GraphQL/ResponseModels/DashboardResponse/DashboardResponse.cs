/*
 * Models the JSON reply to the dashboard query, which gives for each plan its brand, a conversion
 * flag, the dashboard cards to show and the fund disclaimer. Each enum goes through EnumConverter
 * with no constructor argument. This BrandIdentifier is a different type from the DashboardModel
 * one that IBrandingHelper maps.
 */
using Shared.Source.Api.Support;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Shared.Source.GraphQL.ResponseModels.DashboardResponse
{
    [JsonConverter(typeof(EnumConverter))]
    public enum AccountStatus { Active, Terminated }

    [JsonConverter(typeof(EnumConverter))]
    public enum AppFeatureEnum { Default, Investments, Updatesavingsrate, Vestedbalances }

    [JsonConverter(typeof(EnumConverter))]
    public enum BrandIdentifier { Alletro, Employeemobile, Fisher, Evvinia, Ml, Mutual, Fenrevo, Pritatra401K, Solvelio, Synergy, Vanguard }

    [JsonConverter(typeof(EnumConverter))]
    public enum DashboardCardEnum { Balance, Default, Disclosure, Financialliteracycontent, Rateofreturn, Recentactivity, Retirementoutlook, Savingsrate }

    [JsonConverter(typeof(EnumConverter))]
    public enum DeferralTaxType { Aftertax, Pretax, Roth, Unknown }

    public class DashboardResponse
    {
        public DashboardData Data { get; set; }
    }

    public class DashboardData
    {
        public EmployeeConnection Plans { get; set; }
    }

    public class EmployeeConnection
    {
        public List<Employee> Nodes { get; set; }
    }

    /// <summary>
    /// The member's account in one plan: its brand, its conversion state, the cards its dashboard
    /// shows and the plan's fund disclaimer (HTML).
    /// </summary>
    public class Employee
    {
        public long IId { get; set; }
        public bool PlanIsInConversion { get; set; }
        /// <summary>
        /// Not nullable, so a reply without this key leaves Alletro, the enum's first member.
        /// </summary>
        public BrandIdentifier BrandIdentifier { get; set; }
        /// <summary>
        /// The list keeps the order and any duplicates exactly as the reply sends them.
        /// </summary>
        public List<DashboardCardEnum> DashboardCards { get; set; }
        public string FundDisclaimer { get; set; }
    }
}
