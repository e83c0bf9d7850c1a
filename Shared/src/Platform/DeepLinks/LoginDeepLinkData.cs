namespace Shared.Source.Platform.DeepLinks
{
	/// <summary>
	/// A link that opens sign-in with the username filled in.
	/// </summary>
	public class LoginDeepLinkData : IDeepLinkData
	{
		public string Username { get; }

		public LoginDeepLinkData(string username)
		{
			Username = username;
		}
	}
}
