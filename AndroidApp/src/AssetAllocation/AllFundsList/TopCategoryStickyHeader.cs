using System;
using Android.Views;
using Shared.Source.App.AssetAllocation.AllFundsList;

namespace AndroidApp.Source.App.AssetAllocation.AllFundsList
{
    /// <summary>
    /// The header of the top category at the top of the list; it binds with the adapter's own
    /// bind method, items and horizontal scroll.
    /// </summary>
    public class TopCategoryStickyHeader
    {
        private readonly Action<TopCategoryViewHolder, int> _bindItem;
        private readonly Func<int, IAllFundsListItem> _getItem;
        private TopCategoryViewHolder? _holder;
        private IAllFundsListItem? _boundItem;

        public TopCategoryStickyHeader(Action<TopCategoryViewHolder, int> bindItem, Func<int, IAllFundsListItem> getItem, IObservable<int> horizontalScroll)
        {
            _bindItem = bindItem;
            _getItem = getItem;
            HorizontalScroll = horizontalScroll;
        }

        /// <summary>
        /// The offset the header's columns are scrolled to, shared with the rows.
        /// </summary>
        public IObservable<int> HorizontalScroll { get; }

        /// <summary>
        /// The position of the top category that the item at this position belongs to, or -1
        /// when no top category comes at or before it.
        /// </summary>
        public int GetHeaderPosition(int itemPosition)
        {
            for (var position = itemPosition; position >= 0; position--)
            {
                if (_getItem(position) is TopCategory) return position;
            }

            return -1;
        }

        /// <summary>
        /// One header view is made and reused; it is bound again only when another category comes
        /// to the top.
        /// </summary>
        public View GetHeaderView(ViewGroup parent, int headerPosition)
        {
            _holder ??= TopCategoryViewHolder.Inflate(parent);

            var item = _getItem(headerPosition);
            if (!ReferenceEquals(item, _boundItem))
            {
                _bindItem(_holder, headerPosition);
                _boundItem = item;
            }

            return _holder.ItemView;
        }
    }
}
