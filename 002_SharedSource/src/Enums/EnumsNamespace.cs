namespace Shared.Source.Enums
{
	/// <summary>
	/// Keeps the namespace that FundDetailsViewModel imports; no enum of this library lives here yet.
	/// </summary>
	internal static class EnumsNamespace
	{
	}
}
