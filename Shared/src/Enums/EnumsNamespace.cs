namespace Shared.Source.Enums
{
	/// <summary>
	/// Keeps the namespace that FundDetailsViewModel imports; no other type lives in it.
	/// </summary>
	internal static class EnumsNamespace
	{
	}
}
