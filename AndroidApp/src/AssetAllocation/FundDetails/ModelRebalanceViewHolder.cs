/*
 * Binds a ModelRebalanceRow's two preformatted date strings to two text views.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for a model's last and next rebalance dates.
    /// </summary>
    public class ModelRebalanceViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _last;
        private readonly AppCompatTextView _next;

        public static ModelRebalanceViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_rebalance_row,
                    parent,
                    false);

            return new ModelRebalanceViewHolder(itemView);
        }

        private ModelRebalanceViewHolder(View itemView) : base(itemView)
        {
            _last = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_rebalance_last);
            _next = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_rebalance_next);
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            // For any other item class this returns early and leaves the earlier texts in place.
            if (!(data is ModelRebalanceRow rebalance)) return;

            _last.Text = rebalance.LastRebalanceDate;
            _next.Text = rebalance.NextRebalanceDate;
            // The label goes on the whole row, so the row as a unit carries the view model's
            // description alongside its two texts.
            ItemView.ContentDescription = rebalance.AccessiblityLabel;
        }
    }
}
