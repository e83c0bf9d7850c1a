/*
 * Exception that carries a biometric error type; when no message is given, the type's name becomes
 * the message.
 */
using System;

namespace Shared.Source.Biometrics
{
	public class BiometricsException : Exception
	{
		public enum ExceptionType
		{
			TooManyAttemptsTemporary,
			TooManyAttemptsPermanent
		}

		public ExceptionType ErrorType { get; }

		public BiometricsException(ExceptionType errorType, string message = null) : base(message ?? errorType.ToString())
		{
			ErrorType = errorType;
		}
	}
}
