/*
 * Binds a PriceRow's formatted price and optional date. The row title comes from localized strings
 * and is set once, when the holder is built.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Resources.Localization;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for the price; its date shows only for a fund the member holds.
    /// </summary>
    public class PriceViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _price;
        private readonly AppCompatTextView _date;

        public static PriceViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_price_row,
                    parent,
                    false);

            return new PriceViewHolder(itemView);
        }

        private PriceViewHolder(View itemView) : base(itemView)
        {
            // The title never changes between binds, so it is set here and its view is not kept in
            // a field.
            itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_price_row_title).Text = LocalizedStrings.FundDetails_Price;
            _price = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_price_row_value);
            _date = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_price_row_date);
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            // Other item classes return early.
            if (!(data is PriceRow price)) return;

            _price.Text = price.Price.String;
            _date.Text = price.Date;
            // Only a null date hides the view, using Gone so it takes no space; for example, a row
            // with Date null shows the price alone. An empty string still counts as present and
            // leaves the view visible.
            _date.Visibility = price.Date == null ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
