namespace Shared.Source.Config
{
	/// <summary>
	/// Settings of the app, read by key (for example "MyAccountUrl").
	/// </summary>
	public interface IAppConfiguration
	{
		string this[string key] { get; }
	}
}
