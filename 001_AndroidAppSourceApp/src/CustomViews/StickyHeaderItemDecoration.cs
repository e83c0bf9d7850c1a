using AndroidApp.Source.App.AssetAllocation.AllFundsList;
using AndroidX.RecyclerView.Widget;

namespace AndroidApp.Source.CustomViews
{
    /// <summary>
    /// Holds the top-category header that stays at the top of the list while its rows scroll.
    /// </summary>
    public class StickyHeaderItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly RecyclerView _recyclerView;
        private readonly TopCategoryStickyHeader _header;

        public StickyHeaderItemDecoration(RecyclerView recyclerView, TopCategoryStickyHeader header)
        {
            _recyclerView = recyclerView;
            _header = header;
        }
    }
}
