using System;
using Shared.Resources.Localization;
using Shared.Source.App.Base;
using Shared.Source.Platform;

namespace Shared.Source.App.Login
{
	/// <summary>
	/// A login error alert whose texts follow from the error type. Besides the primary button it
	/// may carry a cancel button and an action run when the alert is dismissed.
	/// </summary>
	public class LoginAlertViewData : AlertViewData
	{
		public enum LoginErrorType
		{
			AccountLocked,
			BadUsernamePassword,
			NoConnection,
			NoServer,
			Other,
			PlanInConversion,
			RefreshFailure
		}

		public LoginErrorType ErrorType { get; }
		public string CancelButtonText { get; }
		public Action CancelButtonAction { get; }
		public Action DismissAction { get; }

		/// <summary>
		/// The platform only picks the wording of the RefreshFailure message. No login alert has a
		/// secondary button, so secondaryButtonAction is not kept.
		/// </summary>
		public LoginAlertViewData(LoginErrorType errorType,
			Action primaryButtonAction = null,
			Action secondaryButtonAction = null,
			Action cancelButtonAction = null,
			Action dismissAction = null,
			PlatformId platform = PlatformId.Unknown)
		{
			ErrorType = errorType;
			PrimaryButtonAction = primaryButtonAction;
			CancelButtonAction = cancelButtonAction;
			DismissAction = dismissAction;
			PrimaryButtonText = LocalizedStrings.OK;

			switch (errorType)
			{
				case LoginErrorType.AccountLocked:
					Title = LocalizedStrings.Login_Error_AccountLocked_Title;
					Message = LocalizedStrings.Login_Error_AccountLocked_Message;
					PrimaryButtonText = LocalizedStrings.Login_Error_UnlockAccount_Button;
					CancelButtonText = LocalizedStrings.Cancel;
					break;
				case LoginErrorType.BadUsernamePassword:
					Title = LocalizedStrings.Oops;
					Message = LocalizedStrings.Login_Error_BadUsernamePassword_Message;
					PrimaryButtonText = LocalizedStrings.Login_Error_LoginHelp_Button;
					CancelButtonText = LocalizedStrings.Login_Error_Retry_Button;
					break;
				case LoginErrorType.NoConnection:
					Title = LocalizedStrings.Login_Error_NoConnection_Title;
					Message = LocalizedStrings.Login_Error_NoConnection_Message;
					break;
				case LoginErrorType.NoServer:
					Title = LocalizedStrings.Login_Error_NoServer_Title;
					Message = LocalizedStrings.Login_Error_NoServer_Message;
					break;
				case LoginErrorType.Other:
					Title = LocalizedStrings.Oops;
					Message = LocalizedStrings.Login_Error_Other_Message;
					break;
				case LoginErrorType.PlanInConversion:
					Title = LocalizedStrings.Login_Error_PlanInConversion_Title;
					Message = LocalizedStrings.Login_Error_PlanInConversion_Message;
					break;
				case LoginErrorType.RefreshFailure:
					Title = LocalizedStrings.Login_Error_RefreshFailure_Title;
					Message = platform == PlatformId.IOS
						? LocalizedStrings.Ios_Login_Error_RefreshFailure_Message
						: LocalizedStrings.Android_Login_Error_RefreshFailure_Message;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(errorType));
			}
		}
	}
}
