using System;
using System.Collections.Generic;
using Android.Views;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.AllFundsList;
using static Shared.Source.App.AssetAllocation.AllFundsList.TopCategory;

namespace AndroidApp.Source.App.AssetAllocation.AllFundsList
{
    /// <summary>
    /// Row holder for one investment of the all-funds list, showing its name; a press opens it.
    /// </summary>
    public class InvestmentViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _name;

        public static InvestmentViewHolder Inflate(ViewGroup parent)
        {
            return new InvestmentViewHolder(new AppCompatTextView(parent.Context));
        }

        private InvestmentViewHolder(AppCompatTextView itemView) : base(itemView)
        {
            _name = itemView;
        }

        public void SetColumnWidths(List<(ColumnType columnType, int width)> widths)
        {
        }

        public void BindToItemData(IAllFundsListItem data, IObservable<int> scrollPosition, int position)
        {
            if (!(data is Investment investment)) return;

            _name.Text = investment.Name;
            _name.SetOnClickListener(new ViewClickListener(investment.OnItemPressed));
        }

        public void OnViewRecycled()
        {
        }
    }
}
