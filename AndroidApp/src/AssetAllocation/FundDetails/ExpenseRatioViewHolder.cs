/*
 * Inflates the expense ratio row and, on bind, shows an ExpenseRatioRow's value and wires the info
 * button to the item's press handler.
 */
using Android.Views;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for the expense ratio, with an info button that explains it.
    /// </summary>
    public class ExpenseRatioViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _value;
        private readonly View _infoButton;

        public static ExpenseRatioViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_expense_ratio_row,
                    parent,
                    false);

            return new ExpenseRatioViewHolder(itemView);
        }

        private ExpenseRatioViewHolder(View itemView) : base(itemView)
        {
            _value = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_expense_ratio_value);
            _infoButton = itemView.FindViewById(Resource.Id.fund_details_expense_ratio_info_button);
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            // Other item types are skipped, leaving the earlier value and listener.
            if (!(data is ExpenseRatioRow expenseRatio)) return;

            // The value is displayed through its String member.
            _value.Text = expenseRatio.Value.String;
            // A new listener replaces the previous bind's, so a reused row calls the current
            // item's handler.
            _infoButton.SetOnClickListener(new ViewClickListener(expenseRatio.OnInfoButtonPressed));
        }
    }
}
