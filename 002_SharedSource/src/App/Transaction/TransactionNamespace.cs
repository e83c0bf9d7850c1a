namespace Shared.Source.App.Transaction
{
	/// <summary>
	/// Keeps the namespace that FundDetailsViewModel imports; no transaction screen is part of this
	/// library yet.
	/// </summary>
	internal static class TransactionNamespace
	{
	}
}
