namespace Shared.Source.App.RetirementOutlook
{
	public class RetirementOutlookCalculatorViewModel
	{
		/// <summary>
		/// The screen the retirement outlook calculator was opened from.
		/// </summary>
		public enum NavigationSource
		{
			RetirementOutlookSalaryGate,
			SRCalc
		}
	}
}
