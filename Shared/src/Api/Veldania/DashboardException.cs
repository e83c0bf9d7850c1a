/*
 * A dashboard failure tagged with its ExceptionType, whose name becomes the message when no
 * message is given.
 */
using System;
using Shared.Source.Api.Support;

namespace Shared.Source.Api.Veldania
{
	public class DashboardException : BaseException
	{
		public enum ExceptionType
		{
			InvalidBalance
		}

		public DashboardException(ExceptionType errorType, string message = null, Exception innerException = null)
			: base(errorType, message, innerException)
		{
		}
	}
}
