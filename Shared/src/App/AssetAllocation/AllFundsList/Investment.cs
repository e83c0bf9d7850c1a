/*
 * A row of the all-funds list for one investment. It holds the investment's display values as
 * text, a numeric rating value, and three flags for which marker to show. A press is passed back
 * to the action given at construction together with the investment itself, so one handler can
 * serve every row.
 */
using static Shared.Source.App.AssetAllocation.List.AssetTopCategory;
using Shared.Source.GraphQL.AppModels;
using System;
using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.AllFundsList
{
    public class Investment : IAllFundsListItem, IInvestment
    {
        public string Id;
        public string Name;
        public string ExpenseRatio = null;
        public int? RatingValue;
        public AllInvestmentsModel.MorningstarRating Rating;
        public string ReturnYtd;
        public string Return1Year;
        public string Return5Year;
        public string Return10Year;
        public string SinceInception;
        public string SinceInceptionDate;
        public string AsOfDate;
        public bool ShouldShowChevron;
        public bool ShouldShowGreenCheck;
        public bool ShouldShowRedX;

        public ItemType Type => ItemType.Investment;

        private Action<Investment> _onItemPressedAction;
        public Investment(Action<Investment> investmentTappedAction)
        {
            _onItemPressedAction = investmentTappedAction;
        }

        public void OnItemPressed()
        {
            _onItemPressedAction?.Invoke(this);
        }
    }
}
