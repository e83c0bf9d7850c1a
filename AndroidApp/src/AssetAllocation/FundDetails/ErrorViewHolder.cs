/*
 * Inflates the error row and fills its title and message once, from static FundDetailsViewModel
 * strings.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for the only row of the error state; its texts never change.
    /// </summary>
    public class ErrorViewHolder : RecyclerView.ViewHolder
    {
        public static ErrorViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_error_row,
                    parent,
                    false);

            return new ErrorViewHolder(itemView);
        }

        /// <summary>
        /// The text is set here rather than in a bind method because it depends on no list item, so
        /// a reused holder needs no rebinding.
        /// </summary>
        private ErrorViewHolder(View itemView) : base(itemView)
        {
            itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_error_title).Text = FundDetailsViewModel.ErrorTitle;
            itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_error_message).Text = FundDetailsViewModel.ErrorCopy;
        }
    }
}
