/*
 * Inflates the top category row and binds a TopCategory item to it. The name gets the item's text
 * and press handler. The item and the shared scroll observable go to the column header holder,
 * which is built over the same row view. Column widths and recycling are passed through to that
 * holder, so callers deal with one row object.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.AllFundsList;
using static Shared.Source.App.AssetAllocation.AllFundsList.TopCategory;

namespace AndroidApp.Source.App.AssetAllocation.AllFundsList
{
    /// <summary>
    /// Row holder for a top category of the all-funds list: its name, which shows the category's
    /// popover when pressed, and its column headers, kept by a ColumnHeaderViewHolder.
    /// </summary>
    public class TopCategoryViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _name;
        private readonly ColumnHeaderViewHolder _columnHeaders;

        public static TopCategoryViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fragment_all_funds_list_top_category_row,
                    parent,
                    false);

            return new TopCategoryViewHolder(itemView);
        }

        private TopCategoryViewHolder(View itemView) : base(itemView)
        {
            _name = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_list_top_category_name_text_view);
            _columnHeaders = new ColumnHeaderViewHolder(itemView);
        }

        /// <summary>
        /// Returns the widths as the same (ColumnType, width) list that
        /// InvestmentViewHolder.SetColumnWidths takes.
        /// </summary>
        public List<(ColumnType columnType, int width)> GetColumnWidths() => _columnHeaders.GetColumnWidths();

        public void BindToItemData(IAllFundsListItem data, IObservable<int> scrollPosition)
        {
            // Other item types are ignored, and the row keeps its earlier content.
            if (!(data is TopCategory topCategory)) return;

            _name.Text = topCategory.Name;
            // Set on every bind, replacing the listener of the item this row showed before.
            _name.SetOnClickListener(new ViewClickListener(topCategory.OnCategoryPressed));
            _columnHeaders.BindToItemData(topCategory, scrollPosition);
        }

        public void OnViewRecycled()
        {
            _columnHeaders.OnViewRecycled();
        }
    }
}
