/*
 * Turns the view model's asset list into RecyclerView rows. GetItemViewType picks one of five row
 * kinds by item type, OnCreateViewHolder inflates the matching holder, and OnBindViewHolder hands
 * the item to it. One extra position after the data holds the why mix matters row.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation;
using Shared.Source.App.AssetAllocation.List;
using Shared.Source.Util;

namespace AndroidApp.Source.App.AssetAllocation.CurrentInvestmentsList
{
    /// <summary>
    /// Adapter for the current investments list: the view model's rows, then one why mix matters
    /// row. Nothing shows before the first rows are set.
    /// </summary>
    public class CurrentInvestmentsListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type ids; WhyMixMattersRow is also what OnCreateViewHolder falls back to for any
        /// unknown id.
        /// </summary>
        private const int TopCategoryRow = 0;
        private const int SubCategoryRow = 1;
        private const int FundRow = 2;
        private const int DisclaimerRow = 3;
        private const int WhyMixMattersRow = 4;

        private readonly CurrentInvestmentsViewModel _viewModel;
        private IListDataSource<IAssetListItem>? _items;

        /// <summary>
        /// One position beyond the data holds the footer: with 5 items, positions 0 to 4 are data
        /// and 5 is the why mix matters row; with no items set, the list is empty.
        /// </summary>
        public override int ItemCount => _items == null ? 0 : _items.ItemCount() + 1;

        public CurrentInvestmentsListAdapter(CurrentInvestmentsViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void SetItems(IListDataSource<IAssetListItem> items)
        {
            _items = items;
            NotifyDataSetChanged();
        }

        public override int GetItemViewType(int position)
        {
            // RecyclerView only asks for positions below ItemCount, which is 0 while _items is
            // null, so _items is set whenever this runs.
            if (position == _items.ItemCount()) return WhyMixMattersRow;

            // Any item that is not a top category, subcategory or Asset is shown as a disclaimer
            // row.
            return _items.ItemAtIndex(position) switch
            {
                AssetTopCategory _ => TopCategoryRow,
                AssetSubCategory _ => SubCategoryRow,
                Asset _ => FundRow,
                _ => DisclaimerRow
            };
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) => viewType switch
        {
            TopCategoryRow => TopCategoryViewHolder.Inflate(parent),
            SubCategoryRow => SubCategoryViewHolder.Inflate(parent),
            FundRow => FundViewHolder.Inflate(parent),
            DisclaimerRow => DisclaimerViewHolder.Inflate(parent),
            _ => WhyMixMattersViewHolder.Inflate(parent, _viewModel, false)
        };

        /// <summary>
        /// The why mix matters holder matches no case, so it is never rebound with a position.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (holder)
            {
                case TopCategoryViewHolder topCategory:
                    topCategory.BindToItemData(_items.ItemAtIndex(position));
                    break;
                case SubCategoryViewHolder subCategory:
                    subCategory.BindToItemData(_items.ItemAtIndex(position));
                    break;
                case FundViewHolder fund:
                    fund.BindToItemData(_items.ItemAtIndex(position));
                    break;
                case DisclaimerViewHolder disclaimer:
                    disclaimer.BindToItemData(_items.ItemAtIndex(position));
                    break;
            }
        }
    }
}
