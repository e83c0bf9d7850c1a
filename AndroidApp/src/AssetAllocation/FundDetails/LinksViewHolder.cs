/*
 * Binds a LinksRow to two buttons whose labels, visibility and click actions all come from that
 * row.
 */
using Android.Views;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for the fact sheet and prospectus links, named fund information and performance
    /// disclosures for a DalviTec plan.
    /// </summary>
    public class LinksViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatButton _factSheet;
        private readonly AppCompatButton _prospectus;

        public static LinksViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_links_row,
                    parent,
                    false);

            return new LinksViewHolder(itemView);
        }

        private LinksViewHolder(View itemView) : base(itemView)
        {
            _factSheet = itemView.FindViewById<AppCompatButton>(Resource.Id.fund_details_fact_sheet_link);
            _prospectus = itemView.FindViewById<AppCompatButton>(Resource.Id.fund_details_prospectus_link);
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            // For any other item class the holder keeps whatever it showed before.
            if (!(data is LinksRow links)) return;

            var context = ItemView.Context;
            // When IsDalviTec is true, the two buttons read fund information and performance
            // disclosures instead of fact sheet and prospectus. The click callbacks stay the same
            // either way.
            _factSheet.Text = context.GetString(links.IsDalviTec ? Resource.String.fund_details_fund_info : Resource.String.fund_details_fact_sheet);
            // Gone rather than invisible, so a hidden button takes no space in the row.
            _factSheet.Visibility = links.ShowFactSheet ? ViewStates.Visible : ViewStates.Gone;
            // A new listener is set on each bind, so a recycled holder calls the callbacks of the
            // row it now shows.
            _factSheet.SetOnClickListener(new ViewClickListener(links.OnFactSheetLinkPressed));

            _prospectus.Text = context.GetString(links.IsDalviTec ? Resource.String.fund_details_performance_disclosures : Resource.String.fund_details_prospectus);
            _prospectus.Visibility = links.ShowProspectus ? ViewStates.Visible : ViewStates.Gone;
            _prospectus.SetOnClickListener(new ViewClickListener(links.OnProspectusLinkPressed));
        }
    }
}
