using System;

namespace Shared.Source.Api.Support
{
	/// <summary>
	/// An API failure tagged with the ExceptionType enum value of the subclass that threw it.
	/// </summary>
	public class BaseException : Exception
	{
		public Enum ErrorType { get; }

		public BaseException(Enum errorType, string message = null, Exception innerException = null)
			: base(message ?? errorType.ToString(), innerException)
		{
			ErrorType = errorType;
		}
	}
}
