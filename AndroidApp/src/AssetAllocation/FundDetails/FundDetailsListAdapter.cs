/*
 * Maps each item of a shared list source to one of thirteen view type codes and then to a matching
 * row holder for a RecyclerView. GetItemViewType picks the code from the item's runtime class, and
 * OnCreateViewHolder inflates the holder for that code. OnBindViewHolder hands the item to that
 * holder's BindToItemData. SetItems replaces the whole source and redraws every row, so the
 * activity moves between the details and the error row by calling it again with a different
 * source.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;
using Shared.Source.Util;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Adapter for the fund details list: one row holder per row type of the view model's details,
    /// or the single error row. Nothing shows before the first rows are set.
    /// </summary>
    public class FundDetailsListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// These are view type codes. They must stay distinct, because GetItemViewType returns them
        /// and OnCreateViewHolder switches on them. Error catches every item class not listed.
        /// </summary>
        private const int MorningStar = 0;
        private const int Benchmark = 1;
        private const int Description = 2;
        private const int Shares = 3;
        private const int Price = 4;
        private const int ExpenseRatio = 5;
        private const int ModelChart = 6;
        private const int ModelRebalance = 7;
        private const int Performance = 8;
        private const int CompanyStockPrice = 9;
        private const int Links = 10;
        private const int Disclaimers = 11;
        private const int Error = 12;

        /// <summary>
        /// This is null until SetItems is first called. Until then ItemCount reports zero, so the
        /// list asks for no rows.
        /// </summary>
        private IListDataSource<IFundDetailsListItem>? _items;

        public override int ItemCount => _items?.ItemCount() ?? 0;

        public void SetItems(IListDataSource<IFundDetailsListItem> items)
        {
            // The new source may have any length and any mix of row types, so every row is redrawn
            // rather than only changed ones.
            _items = items;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// The type follows the item's runtime class, not its position. For example, a PriceRow at
        /// any position gives 4, and an item of any unlisted class gives 12, which inflates
        /// ErrorViewHolder.
        /// </summary>
        public override int GetItemViewType(int position) => _items.ItemAtIndex(position) switch
        {
            MorningStarRow _ => MorningStar,
            BenchmarkRow _ => Benchmark,
            FundDescription _ => Description,
            SharesRow _ => Shares,
            PriceRow _ => Price,
            ExpenseRatioRow _ => ExpenseRatio,
            ModelRingChart _ => ModelChart,
            ModelRebalanceRow _ => ModelRebalance,
            PerformanceData _ => Performance,
            CompanyStockPriceRow _ => CompanyStockPrice,
            LinksRow _ => Links,
            DisclaimersRow _ => Disclaimers,
            _ => Error
        };

        /// <summary>
        /// Any code outside 0 to 11 falls through to ErrorViewHolder.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) => viewType switch
        {
            MorningStar => MorningStarViewHolder.Inflate(parent),
            Benchmark => BenchmarkViewHolder.Inflate(parent),
            Description => DescriptionViewHolder.Inflate(parent),
            Shares => SharesViewHolder.Inflate(parent),
            Price => PriceViewHolder.Inflate(parent),
            ExpenseRatio => ExpenseRatioViewHolder.Inflate(parent),
            ModelChart => ModelChartViewHolder.Inflate(parent),
            ModelRebalance => ModelRebalanceViewHolder.Inflate(parent),
            Performance => PerformanceViewHolder.Inflate(parent),
            CompanyStockPrice => CompanyStockPriceViewHolder.Inflate(parent),
            Links => LinksViewHolder.Inflate(parent),
            Disclaimers => DisclaimersViewHolder.Inflate(parent),
            _ => ErrorViewHolder.Inflate(parent)
        };

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = _items.ItemAtIndex(position);
            // This matches on the holder class OnCreateViewHolder built for this position's type,
            // and each holder checks the item class again. Holders not listed here, such as
            // ErrorViewHolder, get no bind call.
            switch (holder)
            {
                case MorningStarViewHolder morningStar:
                    morningStar.BindToItemData(item);
                    break;
                case BenchmarkViewHolder benchmark:
                    benchmark.BindToItemData(item);
                    break;
                case DescriptionViewHolder description:
                    description.BindToItemData(item);
                    break;
                case SharesViewHolder shares:
                    shares.BindToItemData(item);
                    break;
                case PriceViewHolder price:
                    price.BindToItemData(item);
                    break;
                case ExpenseRatioViewHolder expenseRatio:
                    expenseRatio.BindToItemData(item);
                    break;
                case ModelChartViewHolder modelChart:
                    modelChart.BindToItemData(item);
                    break;
                case ModelRebalanceViewHolder modelRebalance:
                    modelRebalance.BindToItemData(item);
                    break;
                case PerformanceViewHolder performance:
                    performance.BindToItemData(item);
                    break;
                case CompanyStockPriceViewHolder companyStockPrice:
                    companyStockPrice.BindToItemData(item);
                    break;
                case LinksViewHolder links:
                    links.BindToItemData(item);
                    break;
                case DisclaimersViewHolder disclaimers:
                    disclaimers.BindToItemData(item);
                    break;
            }
        }
    }
}
