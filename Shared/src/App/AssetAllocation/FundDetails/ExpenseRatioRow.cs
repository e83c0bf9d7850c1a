/*
 * A fund details row for the expense ratio; its info button runs the action given at construction,
 * and does nothing if that action is null.
 */
using System;
using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	public class ExpenseRatioRow : IFundDetailsListItem
	{
		public StyleableString Value;

		private readonly Action _onInfoButtonPressed;

		public ExpenseRatioRow(Action onInfoButtonPressed)
		{
			_onInfoButtonPressed = onInfoButtonPressed;
		}

		public void OnInfoButtonPressed()
		{
			_onInfoButtonPressed?.Invoke();
		}
	}
}
