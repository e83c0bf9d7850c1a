namespace Shared.Source.Platform.DeepLinks
{
	/// <summary>
	/// What a parsed deep link asks the app to do; each kind of link has its own class.
	/// </summary>
	public interface IDeepLinkData
	{
	}
}
