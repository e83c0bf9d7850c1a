using System;

namespace Shared.Source.Biometrics
{
	/// <summary>
	/// LoginIsAvailable means the user enabled biometrics and a refresh token is stored behind
	/// them.
	/// </summary>
	[Flags]
	public enum BiometricsFlags
	{
		None = 0,
		HardwareAvailable = 1,
		UserEnabled = 2,
		LoginIsAvailable = 4
	}
}
