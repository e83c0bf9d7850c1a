/*
 * Binds a MorningStarRow by turning its rating into text through
 * InvestmentViewHolder.GetRatingText, the helper the investments list uses. A press anywhere on
 * the row is forwarded to the row's OnItemPressed callback.
 */
using Android.Views;
using AndroidApp.Source.App.AssetAllocation.AllFundsList;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for the Morningstar rating; pressing the row shows what the rating means.
    /// </summary>
    public class MorningStarViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _rating;

        public static MorningStarViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_morningstar_row,
                    parent,
                    false);

            return new MorningStarViewHolder(itemView);
        }

        private MorningStarViewHolder(View itemView) : base(itemView)
        {
            _rating = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_morningstar_rating);
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            // Other item classes return early.
            if (!(data is MorningStarRow morningStar)) return;

            _rating.Text = InvestmentViewHolder.GetRatingText(morningStar.Rating);
            // The listener sits on ItemView, so the whole row is the touch target. It is replaced
            // on each bind, so a recycled holder calls the current row's callback.
            ItemView.SetOnClickListener(new ViewClickListener(morningStar.OnItemPressed));
        }
    }
}
