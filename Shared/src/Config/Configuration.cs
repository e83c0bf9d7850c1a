namespace Shared.Source.Config
{
	/// <summary>
	/// The environment a build of the app runs against.
	/// </summary>
	public enum Configuration
	{
		Local,
		DevAlpha
	}
}
