/*
 * Maps a DashboardModel brand identifier from the app models to an IBrand, and also exposes a
 * Default IBrand.
 */
namespace Shared.Source.Util
{
    public interface IBrandingHelper
    {
        IBrand MapBrand(GraphQL.AppModels.DashboardModel.BrandIdentifier brandIdentifier);
        IBrand Default { get; }
    }
}
