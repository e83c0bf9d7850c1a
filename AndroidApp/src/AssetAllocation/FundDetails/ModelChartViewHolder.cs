/*
 * Binds a ModelRingChart to a title, a button and a key list that is rebuilt on every bind. Each
 * top category gets an inflated line. Its swatch colour comes from mapping the category's colour
 * enum to a colour id and then to a colour through RingChartAdapter, the same two steps the
 * activity uses for its header swatch.
 */
using Android.Views;
using Android.Widget;
using AndroidApp.Source.App.Investments;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for a model's target mix: the chart key with one line per top category in its
    /// ring chart colour, and the button that lists the model's investments.
    /// </summary>
    public class ModelChartViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _title;
        private readonly LinearLayout _categories;
        private readonly AppCompatButton _seeInvestmentsButton;

        public static ModelChartViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_model_chart_row,
                    parent,
                    false);

            return new ModelChartViewHolder(itemView);
        }

        private ModelChartViewHolder(View itemView) : base(itemView)
        {
            _title = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_model_chart_title);
            _categories = itemView.FindViewById<LinearLayout>(Resource.Id.fund_details_model_categories);
            _seeInvestmentsButton = itemView.FindViewById<AppCompatButton>(Resource.Id.fund_details_model_see_investments_button);
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            if (!(data is ModelRingChart chart)) return;

            _title.Text = chart.ChartKeyTitle;
            _seeInvestmentsButton.Text = chart.SeeInvestmentsButtonText;
            // The listener is replaced on each bind, so a recycled holder calls this chart's
            // callback and not a previous one.
            _seeInvestmentsButton.SetOnClickListener(new ViewClickListener(chart.OnSeeInvestmentsPressed));

            // This clears lines from an earlier bind; without it a recycled holder would show two
            // keys one after the other. An empty category source leaves the key empty.
            _categories.RemoveAllViews();
            for (var i = 0; i < chart.AssetTopCategories.ItemCount(); i++)
            {
                var category = chart.AssetTopCategories.ItemAtIndex(i);
                // The line is inflated with _categories as parent for its layout params but is not
                // attached (false). AddView below attaches it, once.
                var line = LayoutInflater.From(ItemView.Context).Inflate(Resource.Layout.fund_details_model_category_item, _categories, false);
                var colorId = RingChartAdapter.MapEnumToColorId(category.CategoryColor);
                line.FindViewById(Resource.Id.fund_details_model_category_color).SetBackgroundColor(RingChartAdapter.MapColorIdToColor(colorId, ItemView.Context));
                line.FindViewById<AppCompatTextView>(Resource.Id.fund_details_model_category_name).Text = category.LongName;
                line.FindViewById<AppCompatTextView>(Resource.Id.fund_details_model_category_percent).Text = category.PercentValue;
                // The whole line carries one accessibility label taken from the category.
                line.ContentDescription = category.CategorySectionHeaderAssessiblityLabel;
                _categories.AddView(line);
            }
        }
    }
}
