using System;

namespace Shared.Source.Api.Veldania
{
	/// <summary>
	/// The service is down for maintenance; it sends its notice in English and in Spanish.
	/// </summary>
	public class MaintenanceWindowException : Exception
	{
		public string MessageEn { get; }
		public string MessageEs { get; }

		public MaintenanceWindowException(string messageEn, string messageEs) : base(messageEn)
		{
			MessageEn = messageEn;
			MessageEs = messageEs;
		}
	}
}
