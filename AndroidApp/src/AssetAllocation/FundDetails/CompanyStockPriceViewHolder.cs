/*
 * Inflates the company stock row and fills it from a CompanyStockPriceRow. The row holds three
 * title and value pairs for price, high and low, plus an as-of date with its own spoken label.
 * Titles are plain strings from the item, while the three values are shown through their String
 * members.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for the company stock's price with its 52-week high and low.
    /// </summary>
    public class CompanyStockPriceViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// The titles are bound from the item on every bind, just like the values.
        /// </summary>
        private readonly AppCompatTextView _priceTitle;
        private readonly AppCompatTextView _price;
        private readonly AppCompatTextView _highTitle;
        private readonly AppCompatTextView _high;
        private readonly AppCompatTextView _lowTitle;
        private readonly AppCompatTextView _low;
        private readonly AppCompatTextView _asOfDate;

        public static CompanyStockPriceViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_company_stock_row,
                    parent,
                    false);

            return new CompanyStockPriceViewHolder(itemView);
        }

        private CompanyStockPriceViewHolder(View itemView) : base(itemView)
        {
            _priceTitle = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_company_stock_price_title);
            _price = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_company_stock_price);
            _highTitle = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_company_stock_high_title);
            _high = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_company_stock_high);
            _lowTitle = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_company_stock_low_title);
            _low = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_company_stock_low);
            _asOfDate = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_company_stock_as_of);
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            // Items of other types leave all seven text views as they were.
            if (!(data is CompanyStockPriceRow stock)) return;

            _priceTitle.Text = stock.PriceTitle;
            // Values go through their String member; titles and the date are used as they are.
            _price.Text = stock.Price.String;
            _highTitle.Text = stock.HighTitle;
            _high.Text = stock.HighValue.String;
            _lowTitle.Text = stock.LowTitle;
            _low.Text = stock.LowValue.String;
            _asOfDate.Text = stock.AsOfDate;
            // Only the date gets a content description, so screen readers hear the accessibility
            // label instead of the visible date text.
            _asOfDate.ContentDescription = stock.AsOfDateAccessibilityLabel;
        }
    }
}
