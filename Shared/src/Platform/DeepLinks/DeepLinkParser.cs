using System;
using System.Linq;
using System.Reactive.Subjects;

namespace Shared.Source.Platform.DeepLinks
{
	/// <summary>
	/// Recognises links that carry a "username" query parameter, for example
	/// "app://login?username=jdoe", and emits them as LoginDeepLinkData.
	/// </summary>
	public class DeepLinkParser : IDeepLinkParser
	{
		private const string UsernameParameter = "username";

		private readonly Subject<IDeepLinkData> _deepLinkDataReceived = new Subject<IDeepLinkData>();

		public IObservable<IDeepLinkData> DeepLinkDataReceived => _deepLinkDataReceived;

		/// <summary>
		/// Returns false and emits nothing for a malformed link or one without the parameter.
		/// </summary>
		public bool ParseUrl(string url)
		{
			if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
				return false;

			var username = uri.Query.TrimStart('?')
				.Split('&')
				.Select(pair => pair.Split(new[] {'='}, 2))
				.Where(pair => pair.Length == 2 && pair[0] == UsernameParameter)
				.Select(pair => Uri.UnescapeDataString(pair[1]))
				.FirstOrDefault();
			if (username == null)
				return false;

			_deepLinkDataReceived.OnNext(new LoginDeepLinkData(username));
			return true;
		}
	}
}
