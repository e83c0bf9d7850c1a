using System;
using System.Threading.Tasks;
using Shared.Source.Biometrics;
using Shared.Source.Platform;

namespace Shared.Source.App.Base
{
	/// <summary>
	/// Runs the biometric prompts for login and enrollment and reports each outcome to the
	/// subclass with the number of prompts shown since the last ResetAttemptCount.
	/// </summary>
	public abstract class BaseBiometricsViewModel
	{
		private readonly IBiometricsController _biometricsController;
		private int _attemptsCount;

		protected BaseBiometricsViewModel(IBiometricsController biometricsController, IPlatformSelector platform)
		{
			_biometricsController = biometricsController;
		}

		protected abstract void OnBiometricAuthenticateCancel(int attemptsCount);
		protected abstract void OnBiometricAuthenticateError(int attemptsCount, BiometricsException.ExceptionType? error = null);
		protected abstract void OnBiometricsInvalidated(int attemptsCount);
		protected abstract void OnBiometricSetupSuccess(int attemptsCount);
		protected abstract void OnBiometricLoginSuccess(int attemptsCount, string refreshToken);

		/// <summary>
		/// A scan that yields no stored token means the credential was invalidated, so biometrics
		/// are disabled before the subclass is told.
		/// </summary>
		protected async Task LoginWithBiometrics()
		{
			_attemptsCount++;
			string refreshToken;
			try
			{
				refreshToken = await _biometricsController.AuthenticateForRefreshToken();
			}
			catch (Exception e)
			{
				OnPromptFailed(e);
				return;
			}

			if (refreshToken == null)
			{
				_biometricsController.DisableBiometrics();
				OnBiometricsInvalidated(_attemptsCount);
				return;
			}

			OnBiometricLoginSuccess(_attemptsCount, refreshToken);
		}

		protected async Task SetUpBiometrics()
		{
			_attemptsCount++;
			try
			{
				await _biometricsController.EnableBiometrics();
			}
			catch (Exception e)
			{
				OnPromptFailed(e);
				return;
			}

			OnBiometricSetupSuccess(_attemptsCount);
		}

		protected void ResetAttemptCount()
		{
			_attemptsCount = 0;
		}

		private void OnPromptFailed(Exception e)
		{
			switch (e)
			{
				case OperationCanceledException _:
					OnBiometricAuthenticateCancel(_attemptsCount);
					break;
				case BiometricsException biometricsException:
					OnBiometricAuthenticateError(_attemptsCount, biometricsException.ErrorType);
					break;
				default:
					OnBiometricAuthenticateError(_attemptsCount);
					break;
			}
		}
	}
}
