/*
 * An authentication failure. Its ExceptionType becomes ErrorType, and when no message is given,
 * that type's name is the message.
 */
using System;
using Shared.Source.Api.Support;

namespace Shared.Source.Api.Auth
{
	public class AuthException : BaseException
	{
		public enum ExceptionType
		{
			InvalidUsernameOrPassword,
			AccountLocked,
			PlanNotAvailable,
			NotAuthenticated,
			InvalidRefreshToken,
			Other
		}

		public AuthException(ExceptionType errorType, string message = null, Exception innerException = null)
			: base(errorType, message, innerException)
		{
		}
	}
}
