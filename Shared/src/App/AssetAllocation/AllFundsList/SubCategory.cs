/*
 * A named, colored group of investments under a top category. Its count treats a null investment
 * list as empty, and HasInvestments is true only when that count is above zero.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Resources.Localization;
using static Shared.Source.App.AssetAllocation.List.AssetTopCategory;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.AllFundsList
{
    public class SubCategory : IAllFundsListItem, ISubCategory
    {
        public ItemType Type => ItemType.SubCategory;
        public Color CategoryColor;
        public List<Investment> Investments;
        public int InvestmentCount => Investments == null ? 0 : Investments.Count();
        public bool HasInvestments => InvestmentCount > 0;
        public string Name;
    }
}
