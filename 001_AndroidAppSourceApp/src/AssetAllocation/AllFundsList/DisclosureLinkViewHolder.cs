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
        private readonly AppCompatButton _disclosures_link_button;

        public static DisclosureLinkViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fragment_all_funds_list_disclosure_link_row,
                    parent,
                    false);

            return new DisclosureLinkViewHolder(itemView);
        }

        private DisclosureLinkViewHolder(View itemView) : base(itemView)
        {
            _disclosures_link_button = itemView.FindViewById<AppCompatButton>(Resource.Id.all_funds_list_disclosure_link_button);
        }

        public void BindToItemData(IAllFundsListItem data)
        {
            if (!(data is DisclosureLinkRow disclosures)) return;

            // Text and accessibility label are static on DisclosureLinkRow; only the click handler
            // comes from the bound item.
            _disclosures_link_button.Text = DisclosureLinkRow.DisclosureLinkLocalization;
            _disclosures_link_button.ContentDescription = DisclosureLinkRow.DisclosureLinkAccessibility;
            _disclosures_link_button.SetOnClickListener(new ViewClickListener(disclosures.OnLinkPressed));
        }
    }
}
