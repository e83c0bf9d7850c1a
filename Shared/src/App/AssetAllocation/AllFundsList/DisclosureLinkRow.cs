/*
 * A list row for the disclosures link that exposes its item type and its display and accessibility
 * texts. It forwards a press to the action given at construction, and does nothing when that
 * action is null.
 */
using System;
using Shared.Resources.Localization;
using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.AllFundsList
{
    public class DisclosureLinkRow : IAllFundsListItem
    {
        public ItemType Type => ItemType.DisclaimerButtonRow;

        public static string DisclosureLinkLocalization => LocalizedStrings.All_Funds_Disclosures;
        public static string DisclosureLinkAccessibility => AccessibilityStrings.All_Funds_Disclosures_Button;

        public Action _onLinkPressedAction;
        public void OnLinkPressed()
		{
            _onLinkPressedAction?.Invoke();
        }

        public DisclosureLinkRow(Action linkPressed)
		{
            _onLinkPressedAction = linkPressed;
        }
    }
}
