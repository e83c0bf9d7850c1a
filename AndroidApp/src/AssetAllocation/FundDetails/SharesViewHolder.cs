/*
 * Binds a SharesRow's preformatted share count string to a single text view, inflated from its own
 * row layout.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for the number of shares the member holds.
    /// </summary>
    public class SharesViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _count;

        public static SharesViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_shares_row,
                    parent,
                    false);

            return new SharesViewHolder(itemView);
        }

        private SharesViewHolder(View itemView) : base(itemView)
        {
            _count = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_shares_count);
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            // For any other item class this returns early, and the text from the previous bind
            // stays.
            if (!(data is SharesRow shares)) return;

            _count.Text = shares.SharesCount;
        }
    }
}
