using System.Diagnostics;

namespace Shared.Source.Util
{
	/// <summary>
	/// Traces the steps of a screen to the debug output as "tag.method [phase] message"; nothing
	/// is written in release builds.
	/// </summary>
	public static class LocalLogger
	{
		public static void Log(string tag, string method, string phase, string? message = null)
		{
			Debug.WriteLine(message == null ? $"{tag}.{method} [{phase}]" : $"{tag}.{method} [{phase}] {message}");
		}
	}
}
