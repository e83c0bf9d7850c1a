using Shared.Source.GraphQL.AppModels;
using Shared.Source.Util;

namespace AndroidApp.Source.Util
{
    /// <summary>
    /// Every partner brand is drawn in the app's one set of brand colours.
    /// </summary>
    public class BrandingHelper : IBrandingHelper
    {
        public IBrand Default { get; } = new Brand(Resource.Color.brandColor, Resource.Color.brandColorDark, Resource.Color.brandTextColor);

        public IBrand MapBrand(DashboardModel.BrandIdentifier brandIdentifier) => Default;

        /// <summary>
        /// Colour resource ids of the toolbar, the status bar and the toolbar's text.
        /// </summary>
        public class Brand : IBrand
        {
            public int ColorResource { get; }
            public int ColorResourceDark { get; }
            public int TextColor { get; }

            public Brand(int colorResource, int colorResourceDark, int textColor)
            {
                ColorResource = colorResource;
                ColorResourceDark = colorResourceDark;
                TextColor = textColor;
            }
        }
    }
}
