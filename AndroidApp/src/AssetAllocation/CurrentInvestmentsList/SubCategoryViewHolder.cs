/*
 * Inflates the subcategory row of the current investments list and, on bind, sets an
 * AssetSubCategory's name and the row's accessibility label.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.List;

namespace AndroidApp.Source.App.AssetAllocation.CurrentInvestmentsList
{
    /// <summary>
    /// Row holder for a subcategory header in the current investments list, showing its name.
    /// </summary>
    public class SubCategoryViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _name;

        public static SubCategoryViewHolder Inflate(ViewGroup parent)
        {
            // Inflated without attaching, since the RecyclerView adds rows to the parent itself.
            var itemView = LayoutInflater.From(parent.Context)
                                         .Inflate(Resource.Layout.fragment_current_investments_list_sub_category_row,
                                                  parent,
                                                  false);

            return new SubCategoryViewHolder(itemView);
        }

        private SubCategoryViewHolder(View itemView) : base(itemView)
        {
            _name = itemView.FindViewById<AppCompatTextView>(Resource.Id.current_investments_list_row_sub_category_name_text_view);
        }

        public void BindToItemData(IAssetListItem data)
        {
            // Items of other types are skipped, so the row keeps what it showed before.
            if (!(data is AssetSubCategory subCategory)) return;

            // The visible text is CategoryName, while screen readers get the AccessibilityLabel
            // set on the whole row.
            _name.Text = subCategory.CategoryName;
            ItemView.ContentDescription = subCategory.AccessibilityLabel;
        }
    }
}
