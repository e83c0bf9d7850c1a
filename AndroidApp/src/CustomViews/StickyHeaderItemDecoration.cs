using Android.Graphics;
using Android.Views;
using AndroidApp.Source.App.AssetAllocation.AllFundsList;
using AndroidX.RecyclerView.Widget;
using Shared.Source.Util.Extensions;

namespace AndroidApp.Source.CustomViews
{
    /// <summary>
    /// Draws the header of the top category whose rows are at the top of the list over the list,
    /// so it stays in sight while its rows scroll.
    /// </summary>
    public class StickyHeaderItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly RecyclerView _recyclerView;
        private readonly TopCategoryStickyHeader _header;

        public StickyHeaderItemDecoration(RecyclerView recyclerView, TopCategoryStickyHeader header)
        {
            _recyclerView = recyclerView;
            _header = header;

            // The header is drawn, not laid out in the list, so the list is redrawn when the
            // columns scroll sideways to draw the header at the new offset.
            _header.HorizontalScroll
                .ObserveOnCurrentThread()
                .SafeSubscribe(_ => _recyclerView.Invalidate());
        }

        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            base.OnDrawOver(c, parent, state);

            var topChild = parent.GetChildAt(0);
            if (topChild == null) return;

            var headerPosition = _header.GetHeaderPosition(parent.GetChildAdapterPosition(topChild));
            if (headerPosition < 0) return;

            var headerView = _header.GetHeaderView(parent, headerPosition);
            headerView.Measure(View.MeasureSpec.MakeMeasureSpec(parent.Width, MeasureSpecMode.Exactly),
                View.MeasureSpec.MakeMeasureSpec(parent.Height, MeasureSpecMode.Unspecified));
            headerView.Layout(0, 0, headerView.MeasuredWidth, headerView.MeasuredHeight);
            headerView.Draw(c);
        }
    }
}
