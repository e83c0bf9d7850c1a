using System;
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
        private readonly IObservable<int> _horizontalScroll;

        public TopCategoryStickyHeader(Action<TopCategoryViewHolder, int> bindItem, Func<int, IAllFundsListItem> getItem, IObservable<int> horizontalScroll)
        {
            _bindItem = bindItem;
            _getItem = getItem;
            _horizontalScroll = horizontalScroll;
        }
    }
}
