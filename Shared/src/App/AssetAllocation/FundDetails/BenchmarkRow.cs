/*
 * A fund details row that holds the benchmark as a styleable string.
 */
using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	public class BenchmarkRow : IFundDetailsListItem
	{
		public StyleableString Benchmark;
	}
}
