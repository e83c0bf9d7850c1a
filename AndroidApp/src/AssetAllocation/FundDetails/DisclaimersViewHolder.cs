/*
 * Inflates the disclaimers row and, on bind, joins a DisclaimersRow's strings into its single text
 * view.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for the fund's disclaimers, one paragraph each.
    /// </summary>
    public class DisclaimersViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _text;

        public static DisclaimersViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_disclaimers_row,
                    parent,
                    false);

            return new DisclaimersViewHolder(itemView);
        }

        private DisclaimersViewHolder(View itemView) : base(itemView)
        {
            _text = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_disclaimers_text);
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            // Other item types leave the text unchanged.
            if (!(data is DisclaimersRow disclaimers)) return;

            // A blank line separates each pair: ["A", "B"] becomes "A\n\nB", a single item shows
            // as is, and an empty list gives empty text.
            _text.Text = string.Join("\n\n", disclaimers.Disclaimers);
        }
    }
}
