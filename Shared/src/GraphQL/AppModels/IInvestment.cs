namespace Shared.Source.GraphQL.AppModels
{
	/// <summary>
	/// An investment row of the all investments list. Kept out of the list's own namespace, where
	/// AllInvestmentsModel.IInvestment is meant by the same name.
	/// </summary>
	public interface IInvestment
	{
	}
}
