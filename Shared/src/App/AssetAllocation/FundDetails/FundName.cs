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

		/// <summary>
		/// onButtonPressed belongs to the action row, which ShowActionRow keeps hidden and no
		/// platform draws, so it is not kept.
		/// </summary>
		public FundName(Action onButtonPressed)
		{
		}

		public enum FundOwnershipType
		{
			Owned,
			NotOwned
		}
	}
}
