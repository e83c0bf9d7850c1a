/*
 * Gives the three vesting states, read and written through EnumConverter with no constructor
 * argument.
 */
using Shared.Source.Api.Support;
using Newtonsoft.Json;

namespace Shared.Source.GraphQL.ResponseModels.VestedBalanceResponse
{
    [JsonConverter(typeof(EnumConverter))]
    public enum VestingStatusType { Full, None, Partial }
}
