/*
 * Keeps the bound PerformanceData and rebuilds the item lines whenever a row is bound or a tab is
 * pressed. The tab listeners are set once in the constructor and read _performance when pressed,
 * so they act on whichever data was bound last. ShowTab checks one tab, clears the lines, and adds
 * one line through InflateItem for each title or percent item of that tab's list.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for the performance section: the quarter-end and month-end tabs, and the items
    /// of the selected tab. A new bind starts on the quarter-end tab.
    /// </summary>
    public class PerformanceViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatRadioButton _quarterTab;
        private readonly AppCompatRadioButton _monthTab;
        private readonly LinearLayout _items;
        /// <summary>
        /// This is replaced on each bind. ShowTab reads it, both from the bind and from the tab
        /// listeners.
        /// </summary>
        private PerformanceData _performance;

        public static PerformanceViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_performance_row,
                    parent,
                    false);

            return new PerformanceViewHolder(itemView);
        }

        private PerformanceViewHolder(View itemView) : base(itemView)
        {
            _quarterTab = itemView.FindViewById<AppCompatRadioButton>(Resource.Id.fund_details_performance_quarter_tab);
            _monthTab = itemView.FindViewById<AppCompatRadioButton>(Resource.Id.fund_details_performance_month_tab);
            _items = itemView.FindViewById<LinearLayout>(Resource.Id.fund_details_performance_items);

            // The listeners are set once here, because they read _performance at press time rather
            // than capturing a row. Passing false shows the quarter tab and true the month tab.
            _quarterTab.SetOnClickListener(new ViewClickListener(() => ShowTab(false)));
            _monthTab.SetOnClickListener(new ViewClickListener(() => ShowTab(true)));
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            if (!(data is PerformanceData performance)) return;

            _performance = performance;
            // Every bind returns to the quarter tab, so a recycled holder does not carry over the
            // tab chosen for another row.
            ShowTab(false);
        }

        private void ShowTab(bool month)
        {
            // Both Checked values are set here, so exactly one tab shows as checked after each
            // call.
            _quarterTab.Checked = !month;
            _monthTab.Checked = month;
            // Lines from the previous tab or bind are removed before the new ones are added.
            _items.RemoveAllViews();
            // A null list counts as empty, so that tab shows no lines below the tabs.
            foreach (var item in (month ? _performance.MonthPerformanceItems : _performance.QuarterPerformanceItems) ?? new List<PerformanceData.IPerformanceItem>())
            {
                // Dividers only space the sections apart; they have nothing to show.
                switch (item)
                {
                    case PerformanceData.PerformanceTitle title:
                        _items.AddView(InflateItem(title.Title, title.AsOfDate, title.AccessibilityLabel));
                        break;
                    case PerformanceData.PerformancePercent percent:
                        _items.AddView(InflateItem(percent.Title, percent.Percent.String, percent.AccessibilityLabel));
                        break;
                }
            }
        }

        private View InflateItem(string title, string value, string accessibilityLabel)
        {
            // The line is inflated with _items as parent for its layout params but is not
            // attached. The caller adds it.
            var line = LayoutInflater.From(ItemView.Context).Inflate(Resource.Layout.fund_details_performance_item, _items, false);
            line.FindViewById<AppCompatTextView>(Resource.Id.fund_details_performance_item_title).Text = title;
            line.FindViewById<AppCompatTextView>(Resource.Id.fund_details_performance_item_value).Text = value;
            line.ContentDescription = accessibilityLabel;
            return line;
        }
    }
}
