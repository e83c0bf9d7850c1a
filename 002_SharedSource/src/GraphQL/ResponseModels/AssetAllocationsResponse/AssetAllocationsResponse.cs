using Shared.Source.Api.Support;
using Newtonsoft.Json;

namespace Shared.Source.GraphQL.ResponseModels.AssetAllocationsResponse
{
    /// <summary>
    /// The "Other" argument is handed to the EnumConverter constructor. It names a member of this
    /// enum.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Other")]
    public enum AssetTopCategory { Balanced, Bond, Capitalpreservation, Other, Stock }

    /// <summary>
    /// This attribute passes no argument, unlike the FundType copies that pass "Default".
    /// Same-named enums in other namespaces are distinct types.
    /// </summary>
    [JsonConverter(typeof(EnumConverter))]
    public enum FundType { Companystock, Companystockcashfund, Companystockpendingfund, Core, Default, Model, Pendingfund, Selfdirectedbrokerage, Selfdirectedbrokeragecash, Selfdirectedbrokerageinvestment, Selfdirectedbrokeragepending, Subfund, Unitizedcompanystock }

    /// <summary>
    /// Identical members to the other SubAssetCategory copies, but a distinct type. Values cannot
    /// be assigned across namespaces without a cast or mapping.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Unclassified")]
    public enum SubAssetCategory { Annuity, Brokerageaccount, Companystock, Globalstock, Highyieldbond, Inflationprotectedbond, Insurance, Internationalbond, Internationalstock, Moneymarket, Nontraditionalequity, Other, Regionalstock, Sectorstock, Stablevalue, Targetdate, Targetrisk, Unclassified, Usbond, Usstock }
}
