using Shared.Source.Api.Support;
using Newtonsoft.Json;

namespace Shared.Source.GraphQL.ResponseModels.AllInvestmentsResponse
{
    /// <summary>
    /// Newtonsoft passes "Default" to the EnumConverter constructor. This copy of FundType is
    /// separate from the ones in the other response namespaces, so each must be edited on its own.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Default")]
    public enum FundType { Companystock, Companystockcashfund, Companystockpendingfund, Core, Default, Model, Pendingfund, Selfdirectedbrokerage, Selfdirectedbrokeragecash, Selfdirectedbrokerageinvestment, Selfdirectedbrokeragepending, Subfund, Unitizedcompanystock }

    /// <summary>
    /// The string argument must keep matching a member name here ("Unknown") if the converter
    /// resolves it by name.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Unknown")]
    public enum MorningstarRating { Fivestar, Fourstar, Norating, Onestar, Threestar, Twostar, Unknown }

    /// <summary>
    /// The "Unclassified" argument names an existing member. Renaming that member means updating
    /// the attribute too.
    /// </summary>
    [JsonConverter(typeof(EnumConverter), "Unclassified")]
    public enum SubAssetCategory { Annuity, Brokerageaccount, Companystock, Globalstock, Highyieldbond, Inflationprotectedbond, Insurance, Internationalbond, Internationalstock, Moneymarket, Nontraditionalequity, Other, Regionalstock, Sectorstock, Stablevalue, Targetdate, Targetrisk, Unclassified, Usbond, Usstock }
}
