using Shared.Source.Api.Support;
using Newtonsoft.Json;

namespace Shared.Source.GraphQL.ResponseModels.DashboardResponse
{
    /// <summary>
    /// Member order sets the underlying integer values, starting at 0.
    /// </summary>
    [JsonConverter(typeof(EnumConverter))]
    public enum AccountStatus { Active, Terminated }

    [JsonConverter(typeof(EnumConverter))]
    public enum AppFeatureEnum { Default, Investments, Updatesavingsrate, Vestedbalances }

    /// <summary>
    /// This type is distinct from the AppModels BrandIdentifier that IBrandingHelper.MapBrand
    /// accepts.
    /// </summary>
    [JsonConverter(typeof(EnumConverter))]
    public enum BrandIdentifier { Alletro, Employeemobile, Fisher, Evvinia, Ml, Mutual, Fenrevo, Pritatra401K, Solvelio, Synergy, Vanguard }

    [JsonConverter(typeof(EnumConverter))]
    public enum DashboardCardEnum { Balance, Default, Disclosure, Financialliteracycontent, Rateofreturn, Recentactivity, Retirementoutlook, Savingsrate }

    /// <summary>
    /// This duplicates SavingsRateResponse.DeferralTaxType as a separate type, so values need
    /// conversion between the two.
    /// </summary>
    [JsonConverter(typeof(EnumConverter))]
    public enum DeferralTaxType { Aftertax, Pretax, Roth, Unknown }
}
