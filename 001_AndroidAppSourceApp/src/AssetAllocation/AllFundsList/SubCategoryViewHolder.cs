using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.AllFundsList;

namespace AndroidApp.Source.App.AssetAllocation.AllFundsList
{
    /// <summary>
    /// Row holder for a subcategory of the all-funds list, showing its name.
    /// </summary>
    public class SubCategoryViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _name;

        public static SubCategoryViewHolder Inflate(ViewGroup parent)
        {
            return new SubCategoryViewHolder(new AppCompatTextView(parent.Context));
        }

        private SubCategoryViewHolder(AppCompatTextView itemView) : base(itemView)
        {
            _name = itemView;
        }

        public void BindToItemData(IAllFundsListItem data)
        {
            if (!(data is SubCategory subCategory)) return;

            _name.Text = subCategory.Name;
        }
    }
}
