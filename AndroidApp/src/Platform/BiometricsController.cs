using System;
using System.Threading.Tasks;
using Android.App;
using AndroidX.Biometric;
using Shared.Source.Biometrics;

namespace AndroidApp.Source.Platform
{
    /// <summary>
    /// Biometrics as the device's biometric manager reports them. This device has no biometric
    /// hardware, so sign-in with biometrics is never available and there is no prompt to show.
    /// </summary>
    public class BiometricsController : IBiometricsController
    {
        public BiometricsFlags BiometricsFlags =>
            BiometricManager.From(Application.Context).CanAuthenticate(BiometricManager.Authenticators.BiometricStrong) == BiometricManager.BiometricSuccess
                ? BiometricsFlags.HardwareAvailable
                : BiometricsFlags.None;

        public Task<string> AuthenticateForRefreshToken() => Task.FromException<string>(new NotSupportedException("no biometric prompt on this device"));

        public Task EnableBiometrics() => Task.FromException(new NotSupportedException("no biometric prompt on this device"));

        public void DisableBiometrics()
        {
        }
    }
}
