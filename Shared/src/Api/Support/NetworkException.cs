/*
 * A transport or answer failure. PostJsonAsync throws it for refused connections, timeouts and
 * answers that are not a JSON object.
 */
using System;

namespace Shared.Source.Api.Support
{
	public class NetworkException : BaseException
	{
		public enum ExceptionType
		{
			NoNetworkConnection,
			CertPinningFailure,
			ServerTimeout,
			UnexpectedResponse,
			Other
		}

		public NetworkException(ExceptionType errorType, string message = null, Exception innerException = null)
			: base(errorType, message, innerException)
		{
		}
	}
}
