/*
 * Shows one top-level asset category row in the current investments list. The row holds the name,
 * the percentage, an underline in the category's color, accessibility labels and a tap action that
 * calls the category's OnPressed. Inflate creates the holder from the row layout, and
 * BindToItemData fills it from an AssetTopCategory and ignores any other item kind.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidApp.Resources;
using AndroidApp.Source.App.Investments;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.List;

namespace AndroidApp.Source.App.AssetAllocation.CurrentInvestmentsList
{
    public class TopCategoryViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _name;
        private readonly AppCompatTextView _percent;
        private readonly View _container;
        private readonly View _underline;
        
        public static TopCategoryViewHolder Inflate(ViewGroup parent)
        {
            // Passing false for attachToRoot leaves attaching the row to the RecyclerView, while
            // the parent still supplies layout parameters.
            var itemView = LayoutInflater.From(parent.Context)
                                             .Inflate(Resource.Layout.fragment_current_investments_list_top_category_row,
                                                      parent,
                                                      false);

            return new TopCategoryViewHolder(itemView);
        }

        private TopCategoryViewHolder(View itemView) : base(itemView)
        {
            _container = itemView;
            _name = itemView.FindViewById<AppCompatTextView>(Resource.Id.current_investments_list_row_category_name_text_view);
            _percent = itemView.FindViewById<AppCompatTextView>(Resource.Id.current_investments_list_row_category_percent_text_view);
            _underline = itemView.FindViewById(Resource.Id.current_investments_list_row_category_color_underline_view);
        }

        public void BindToItemData(IAssetListItem data)
        {
            // Other list items leave the previous binding in place.
            if (!(data is AssetTopCategory topCategory)) return;

            _name.Text = topCategory.LongName;
            _percent.Text = topCategory.PercentValue;
            
            // The category's color enum maps to a color resource id, which is then resolved to a
            // color with the row's context. Each bind sets a new ColorDrawable.
            var colorId = RingChartAdapter.MapEnumToColorId(topCategory.CategoryColor);
            var color = RingChartAdapter.MapColorIdToColor(colorId, _container.Context);
            var colorDrawable = new ColorDrawable(color);
            _underline.Background = colorDrawable;

            //Accessibility
            _container.ContentDescription = topCategory.CategorySectionHeaderAssessiblityLabel;
            // The name view's content description carries the list's automation identifier rather
            // than readable text.
            _name.ContentDescription = topCategory.GetListAutomationIdentifier();

            //Listeners
            _container.SetOnClickListener(new ViewClickListener(topCategory.OnPressed));
        }
    }
}
