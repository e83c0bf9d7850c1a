/*
 * Inflates a fund row and binds an Asset to it: the name and balance text, chevron visibility, a
 * spoken label for the whole row, and a press handler. When the item is an Asset, each bind
 * overwrites all of these, so a reused row carries nothing over from its previous fund.
 */
using Android.Views;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.List;

namespace AndroidApp.Source.App.AssetAllocation.CurrentInvestmentsList
{
    /// <summary>
    /// Row holder for one fund in the current investments list, showing its name and balance; the
    /// chevron marks the funds whose press opens their details.
    /// </summary>
    public class FundViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _name;
        private readonly AppCompatTextView _balance;
        private readonly AppCompatImageView _chevron;

        public static FundViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                                         .Inflate(Resource.Layout.fragment_current_investments_list_fund_row,
                                                  parent,
                                                  false);

            return new FundViewHolder(itemView);
        }

        private FundViewHolder(View itemView) : base(itemView)
        {
            _name = itemView.FindViewById<AppCompatTextView>(Resource.Id.current_investments_list_row_fund_name_text_view);
            _balance = itemView.FindViewById<AppCompatTextView>(Resource.Id.current_investments_list_row_fund_balance_text_view);
            _chevron = itemView.FindViewById<AppCompatImageView>(Resource.Id.current_investments_list_row_fund_chevron);
        }

        public void BindToItemData(IAssetListItem data)
        {
            // Non-Asset items leave the row unchanged.
            if (!(data is Asset fund)) return;

            _name.Text = fund.Name;
            _balance.Text = fund.Balance;
            // Gone removes the chevron from the layout instead of leaving an empty space.
            _chevron.Visibility = fund.ShowChevron ? ViewStates.Visible : ViewStates.Gone;

            ItemView.ContentDescription = fund.AccessibilityLabel;
            // Every fund gets a listener, chevron or not, and it replaces the previous bind's;
            // what a press does is left to OnItemPressed.
            ItemView.SetOnClickListener(new ViewClickListener(fund.OnItemPressed));
        }
    }
}
