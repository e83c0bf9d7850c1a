using Shared.Source.GraphQL.AppModels;

namespace Shared.Source.App.AssetAllocation.AllFundsList.Filter
{
    // base abstraction for base rules of a filter.
    // individual filters to be implemented as they are found/added
    public class IFilter
    {
    }
}
