namespace Shared.Source.App.Base
{
	/// <summary>
	/// Lifecycle of a screen's view model: set up with optional screen data, told when its view
	/// shows, torn down when the screen goes away.
	/// </summary>
	public interface IViewModel
	{
		void SetUp(ISetupData setupData = null);
		void ViewDidShow();
		void TearDown();
	}
}
