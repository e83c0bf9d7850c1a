/*
 * Inflates the benchmark row and, on bind, puts the String of a BenchmarkRow's benchmark into its
 * one text view.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Source.App.AssetAllocation.FundDetails;

namespace AndroidApp.Source.App.AssetAllocation.FundDetails
{
    /// <summary>
    /// Row holder for the fund's secondary benchmark.
    /// </summary>
    public class BenchmarkViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _benchmark;

        public static BenchmarkViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fund_details_benchmark_row,
                    parent,
                    false);

            return new BenchmarkViewHolder(itemView);
        }

        private BenchmarkViewHolder(View itemView) : base(itemView)
        {
            _benchmark = itemView.FindViewById<AppCompatTextView>(Resource.Id.fund_details_benchmark_text);
        }

        public void BindToItemData(IFundDetailsListItem data)
        {
            // Any other fund details item is ignored, keeping the earlier text.
            if (!(data is BenchmarkRow benchmark)) return;

            // Only the benchmark's String member is displayed by this row.
            _benchmark.Text = benchmark.Benchmark.String;
        }
    }
}
