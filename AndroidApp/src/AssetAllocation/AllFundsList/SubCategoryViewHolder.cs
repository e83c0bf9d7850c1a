/*
 * Inflates the subcategory row layout and, on bind, copies a SubCategory item's name into the
 * row's text view. Inflate makes the holder once, and BindToItemData runs again for each item the
 * holder is reused for.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.AllFundsList;

namespace AndroidApp.Source.App.AssetAllocation.AllFundsList
{
    /// <summary>
    /// Row holder for a subcategory of the all-funds list, showing its name above its investments.
    /// </summary>
    public class SubCategoryViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _name;

        public static SubCategoryViewHolder Inflate(ViewGroup parent)
        {
            // attachToRoot is false because the RecyclerView adds the row to the parent itself.
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fragment_all_funds_list_sub_category_row,
                    parent,
                    false);

            return new SubCategoryViewHolder(itemView);
        }

        private SubCategoryViewHolder(View itemView) : base(itemView)
        {
            _name = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_list_sub_category_name_text_view);
        }

        public void BindToItemData(IAllFundsListItem data)
        {
            // Items that are not a SubCategory are skipped, which leaves the name from the
            // previous bind in place.
            if (!(data is SubCategory subCategory)) return;

            _name.Text = subCategory.Name;
        }
    }
}
