namespace Shared.Source.App.Base
{
	/// <summary>
	/// Data a screen is opened with, passed to IViewModel.SetUp.
	/// </summary>
	public interface ISetupData
	{
	}
}
