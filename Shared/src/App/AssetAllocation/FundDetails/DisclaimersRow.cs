/*
 * A fund details row that lists the fund's disclaimer texts.
 */
using System.Collections.Generic;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	public class DisclaimersRow : IFundDetailsListItem
	{
		public List<string> Disclaimers;
	}
}
