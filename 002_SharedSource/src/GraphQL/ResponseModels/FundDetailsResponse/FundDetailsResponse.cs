using Shared.Source.Api.Support;
using Newtonsoft.Json;

namespace Shared.Source.GraphQL.ResponseModels.FundDetailsResponse
{
    /// <summary>
    /// "Other" is passed to the EnumConverter constructor. It names a member of this enum.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Other")]
    public enum AssetTopCategory { Balanced, Bond, Capitalpreservation, Other, Stock }

    /// <summary>
    /// "Standard" is passed as the converter argument. Keep it in step with the member name.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Standard")]
    public enum FundPerformanceClass { Etf, Moneymarket, Standard, Targetdate }

    [JsonConverter(typeof(EnumConverter), "Default")]
    public enum FundType { Companystock, Companystockcashfund, Companystockpendingfund, Core, Default, Model, Pendingfund, Selfdirectedbrokerage, Selfdirectedbrokeragecash, Selfdirectedbrokerageinvestment, Selfdirectedbrokeragepending, Subfund, Unitizedcompanystock }

    /// <summary>
    /// The argument string differs in casing from the member Norebalance. Any name lookup by the
    /// converter depends on its comparison rules.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "NoRebalance")]
    public enum ModelRebalanceFrequency { Annually, Monthly, Norebalance, Quarterly, Semiannually }

    [JsonConverter(typeof(EnumConverter), "Unknown")]
    public enum MorningstarRating { Fivestar, Fourstar, Norating, Onestar, Threestar, Twostar, Unknown }

    /// <summary>
    /// "Other" is the converter argument here. It also appears as a member name in AssetTopCategory
    /// and PerformanceType, but the three are independent types.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Other")]
    public enum PerformanceTimeFrame { Month, Other, Quarter }

    /// <summary>
    /// Companystock also appears in FundType and SubAssetCategory. The enums are not
    /// interchangeable despite the shared name.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Other")]
    public enum PerformanceType { Companystock, Market, Nav, Other }

    /// <summary>
    /// This is the third separate SubAssetCategory type with the same members.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Unclassified")]
    public enum SubAssetCategory { Annuity, Brokerageaccount, Companystock, Globalstock, Highyieldbond, Inflationprotectedbond, Insurance, Internationalbond, Internationalstock, Moneymarket, Nontraditionalequity, Other, Regionalstock, Sectorstock, Stablevalue, Targetdate, Targetrisk, Unclassified, Usbond, Usstock }
}
