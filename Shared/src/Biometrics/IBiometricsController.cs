using System.Threading.Tasks;

namespace Shared.Source.Biometrics
{
	/// <summary>
	/// The biometric prompts throw OperationCanceledException when the user cancels them,
	/// BiometricsException when too many attempts lock the scanner, and any other exception when
	/// the scan fails otherwise.
	/// </summary>
	public interface IBiometricsController
	{
		BiometricsFlags BiometricsFlags { get; }

		/// <summary>
		/// Prompts for a scan and returns the refresh token stored behind it, or null when the
		/// stored credential was invalidated (for example by a newly enrolled fingerprint).
		/// </summary>
		Task<string> AuthenticateForRefreshToken();

		/// <summary>
		/// Prompts for a scan and stores the current refresh token behind it.
		/// </summary>
		Task EnableBiometrics();

		void DisableBiometrics();
	}
}
