/*
 * Inflates the disclaimer row and, on bind, shows an AssetDisclaimer's text while giving the whole
 * row a separate accessibility description.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.List;

namespace AndroidApp.Source.App.AssetAllocation.CurrentInvestmentsList
{
    /// <summary>
    /// Row holder for the note shown after a top category's rows.
    /// </summary>
    public class DisclaimerViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _text;

        public static DisclaimerViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                                         .Inflate(Resource.Layout.fragment_current_investments_list_disclaimer_row,
                                                  parent,
                                                  false);

            return new DisclaimerViewHolder(itemView);
        }

        private DisclaimerViewHolder(View itemView) : base(itemView)
        {
            _text = itemView.FindViewById<AppCompatTextView>(Resource.Id.current_investments_list_row_disclaimer_text_view);
        }

        public void BindToItemData(IAssetListItem data)
        {
            // Other item types are skipped, leaving the previous text and description in place.
            if (!(data is AssetDisclaimer disclaimer)) return;

            _text.Text = disclaimer.DisclaimerText;
            // Set on the row view, so screen readers announce the row with this string rather than
            // the visible text.
            ItemView.ContentDescription = disclaimer.DisclaimerAssessibilityString;
        }
    }
}
