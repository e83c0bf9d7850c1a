/*
 * Describes the savings-rate GraphQL response for Newtonsoft to fill, nested as Data, then Plans,
 * then Nodes with one Employee per plan, each holding its Deferrals; both enums use EnumConverter
 * without a default argument.
 */
using Shared.Source.Api.Support;
using Newtonsoft.Json;
using System.Collections.Generic;
using Shared.Source.GraphQL.ResponseModels.SavingsRateValidateDataResponse;

namespace Shared.Source.GraphQL.ResponseModels.SavingsRateResponse
{
    /// <summary>
    /// This mirrors DashboardResponse.DeferralTaxType, but the two are not the same type.
    /// </summary>
    [JsonConverter(typeof(EnumConverter))]
    public enum DeferralTaxType { Aftertax, Pretax, Roth, Unknown }

    [JsonConverter(typeof(EnumConverter))]
    public enum DeferralType { Dollar, Percent }

    public class SavingsRateResponse
    {
        public SavingsRateData Data { get; set; }
    }

    public class SavingsRateData
    {
        public EmployeeConnection Plans { get; set; }
    }

    public class EmployeeConnection
    {
        public List<Employee> Nodes { get; set; }
    }

    public class Employee
    {
        public long IId { get; set; }
        public List<Deferral> Deferrals { get; set; }
    }

    public class Deferral
    {
        /// <summary>
        /// Nullable, so a missing tax type stays null instead of reading as Aftertax, the enum's
        /// zero value.
        /// </summary>
        public DeferralTaxType? TaxType { get; set; }
        /// <summary>
        /// Non-nullable, so an absent amount reads as 0.
        /// </summary>
        public decimal DollarAmount { get; set; }
        public decimal PercentageAmount { get; set; }
    }
}
