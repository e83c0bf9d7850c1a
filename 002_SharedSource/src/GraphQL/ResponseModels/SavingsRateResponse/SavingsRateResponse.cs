using Shared.Source.Api.Support;
using Newtonsoft.Json;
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
}
