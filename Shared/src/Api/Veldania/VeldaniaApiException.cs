/*
 * An API failure tagged with one of two ExceptionType values; the value's name is the message when
 * no message is given.
 */
using System;
using Shared.Source.Api.Support;

namespace Shared.Source.Api.Veldania
{
	public class VeldaniaApiException : BaseException
	{
		public enum ExceptionType
		{
			VerifySavingsRateNotAllowed,
			VerifySavingsRateInvalid
		}

		public VeldaniaApiException(ExceptionType errorType, string message = null, Exception innerException = null)
			: base(errorType, message, innerException)
		{
		}
	}
}
