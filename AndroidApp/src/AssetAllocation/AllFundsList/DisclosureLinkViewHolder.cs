/*
 * Inflates and binds the disclosure-link row of the all-funds list. Inflate builds the row from
 * its layout and passes it to the private constructor, which looks up the button once.
 * BindToItemData then sets the button on each bind.
 */
using Android.Views;
using AndroidApp.Resources;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.AllFundsList;

namespace AndroidApp.Source.App.AssetAllocation.AllFundsList
{
    /// <summary>
    /// Row holder for the disclosures link that ends the all-funds list.
    /// </summary>
    public class DisclosureLinkViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatButton _disclosuresLinkButton;

        public static DisclosureLinkViewHolder Inflate(ViewGroup parent)
        {
            // Passing false for attachToRoot leaves attaching the row to RecyclerView, while
            // parent still supplies context and layout params.
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fragment_all_funds_list_disclosure_link_row,
                    parent,
                    false);

            return new DisclosureLinkViewHolder(itemView);
        }

        private DisclosureLinkViewHolder(View itemView) : base(itemView)
        {
            _disclosuresLinkButton = itemView.FindViewById<AppCompatButton>(Resource.Id.all_funds_list_disclosure_link_button);
        }

        public void BindToItemData(IAllFundsListItem data)
        {
            // Other item types return early, so the button keeps whatever text and listener it had
            // before.
            if (!(data is DisclosureLinkRow disclosures)) return;

            // Text and accessibility label are static on DisclosureLinkRow; only the click handler
            // comes from the bound item.
            _disclosuresLinkButton.Text = DisclosureLinkRow.DisclosureLinkLocalization;
            _disclosuresLinkButton.ContentDescription = DisclosureLinkRow.DisclosureLinkAccessibility;
            // Setting a new listener replaces the old one, so a recycled row calls only the
            // current item's handler.
            _disclosuresLinkButton.SetOnClickListener(new ViewClickListener(disclosures.OnLinkPressed));
        }
    }
}
