/*
 * Lists the four outcomes that a validation of a deferral change can report, Noerrors and three
 * error kinds, read and written through EnumConverter with no constructor argument.
 */
using Shared.Source.Api.Support;
using Newtonsoft.Json;
using Shared.Source.GraphQL.ResponseModels.SavingsRateResponse;

namespace Shared.Source.GraphQL.ResponseModels.SavingsRateValidateDataResponse
{
    [JsonConverter(typeof(EnumConverter))]
    public enum ValidateSetDeferralsErrorType { Noerrors, Requestdatainvalid, Requestnotallowed, Systemerror }
}
