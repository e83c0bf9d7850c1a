/*
 * Inflates the description row and, on bind, shows a FundDescription's text and toggles the
 * separator under it from the item's ShouldShowSeparator flag.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for the fund's description, with a separator under it unless the fund is a
    /// model.
    /// </summary>
    public class DescriptionViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _description;
        private readonly View _separator;

        public static DescriptionViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_description_row,
                    parent,
                    false);

            return new DescriptionViewHolder(itemView);
        }

        private DescriptionViewHolder(View itemView) : base(itemView)
        {
            _description = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_description_text);
            _separator = itemView.FindViewById(Resource.Id.fund_details_description_separator);
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            // Other item types are ignored, so both the text and the separator keep their last
            // state.
            if (!(data is FundDescription description)) return;

            _description.Text = description.Description;
            // Gone removes the separator from the layout entirely, so no empty space is left under
            // the description when it is hidden.
            _separator.Visibility = description.ShouldShowSeparator ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
