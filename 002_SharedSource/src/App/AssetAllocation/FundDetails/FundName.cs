using System;

namespace Shared.Source.App.AssetAllocation.FundDetails
{
	/// <summary>
	/// The fund name at the top of the fund details screen.
	/// </summary>
	public class FundName
	{
		public string Name;
		public FundOwnershipType OwnershipType;
		public bool ShowActionRow;

		private readonly Action _onButtonPressed;

		public FundName(Action onButtonPressed)
		{
			_onButtonPressed = onButtonPressed;
		}

		public void OnButtonPressed()
		{
			_onButtonPressed?.Invoke();
		}

		public enum FundOwnershipType
		{
			Owned,
			NotOwned
		}
	}
}
