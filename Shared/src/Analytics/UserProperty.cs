namespace Shared.Source.Analytics
{
	/// <summary>
	/// Names and values of the analytics user properties.
	/// </summary>
	public class UserProperty
	{
		public enum Name
		{
			AfterTaxSavingsRate,
			BiometricStatus,
			BrandName,
			PreTaxSavingsRate,
			RememberMe,
			RothSavingsRate,
			SavingsRateType,
			UserId
		}

		public enum Value
		{
			AboveMaxSet,
			Disabled,
			Dollar,
			Enabled,
			NotAvailable,
			Off,
			On,
			Percentage,
			SliderValueSet,
			Zero
		}
	}
}
