using System;

namespace Shared.Source.App.Base
{
	/// <summary>
	/// What an alert shows: title, message and one button with the action it runs.
	/// </summary>
	public class AlertViewData
	{
		public string Title { get; set; }
		public string Message { get; set; }
		public string PrimaryButtonText { get; set; }
		public Action PrimaryButtonAction { get; set; }
	}
}
