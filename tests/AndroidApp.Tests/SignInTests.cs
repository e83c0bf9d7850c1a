/*
 * Boots the app for each test and signs in through the login screen. Good credentials must reach
 * the tab host with its three tab labels. A blank or wrong password must leave the login screen
 * showing the bad-credentials alert.
 */
using Android.Widget;
using AndroidApp.Source.App;
using AndroidApp.Source.App.Login;
using Shared.Resources.Localization;
using Shared.Source.App.Base;
using Xunit;

namespace AndroidApp.Tests
{
	public class SignInTests
	{
		private readonly Device _device = new();

		[Fact]
		public void SignIn_GoodPassword_OpensTabHostWithItsThreeTabs()
		{
			_device.SignIn("avery.lane", "Harbor#2025");

			Assert.IsType<BaseNavBarActivity>(_device.Engine.CurrentActivity);
			// Each label is looked for with quotes around it in the screen dump.
			var dump = _device.Dump();
			foreach (var label in new[] { NavigationViewModel.DashboardLabel, NavigationViewModel.InvestmentsLabel, NavigationViewModel.PlanningLabel })
				Assert.Contains($"\"{label}\"", dump);
		}

		/// <summary>
		/// A blank password is refused by the app itself, a wrong one by the server.
		/// </summary>
		[Theory]
		[InlineData("")]
		[InlineData("Wrong#2025")]
		public void SignIn_BadPassword_ShowsBadCredentialsAlert(string password)
		{
			_device.SignIn("avery.lane", password);

			Assert.IsType<LoginActivity>(_device.Engine.CurrentActivity);
			var message = (TextView)Assert.Single(_device.Engine.FindViews("message"));
			Assert.Equal(LocalizedStrings.Login_Error_BadUsernamePassword_Message, message.Text);
		}
	}
}
