/*
 * Drives LoginViewModel through its handler methods. One Platform object serves as analytics sink,
 * logger, platform selector and version provider, alongside a scripted Biometrics and a real
 * DeepLinkParser. NewViewModel attaches Replay recorders to alerts, navigation, opened URIs and
 * loading right after construction, and tests read them either by waiting for the first value with
 * First or by taking a snapshot with SoFar. Sign-in goes through SignIn, and WaitForDashboard
 * waits for the Dashboard navigation and the end of loading before analytics, user properties and
 * StandIn state are checked. Some tests prepare StandIn first (a direct login, a cleared
 * SecureStore, a changed SignInUrl or app version) to reach other branches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Shared.Resources.Localization;
using Shared.Source.Analytics;
using Shared.Source.App.Base;
using Shared.Source.App.Login;
using Shared.Source.Biometrics;
using Shared.Source.Platform;
using Shared.Source.Platform.DeepLinks;
using Shared.Source.Util;
using Xunit;
using ErrorType = Shared.Source.App.Login.LoginAlertViewData.LoginErrorType;
using Nav = Shared.Source.App.Login.LoginViewModel.NavigationDestination;

namespace Shared.Tests
{
	/// <summary>
	/// The sign-in view model over the real UserAccessController, repository and AnalyticsController against the stand-in.
	/// </summary>
	public sealed class LoginViewModelTests : IDisposable
	{
		/// <summary>
		/// Prefix of every account page the view model opens; each expected URI is this prefix plus
		/// a path.
		/// </summary>
		private const string AccountUrl = "http://127.0.0.1/employeemobile/account/";
		/// <summary>
		/// Secure store key under which login saves the refresh token.
		/// </summary>
		private const string RefreshTokenKey = "RefreshTokenSecureStoreKey";
		private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

		/// <summary>Records analytics; the app's version can be set; the platform is Android.</summary>
		private class Platform : IPlatformAnalytics, ILogger, IPlatformSelector, IVersionProvider
		{
			/// <summary>
			/// One lock guards both collections because biometrics work runs through Task.Run and
			/// may record from another thread.
			/// </summary>
			public readonly List<(string Name, IDictionary<string, object> Parameters)> Events = new();
			public readonly Dictionary<string, string> Properties = new();
			public string AppVersion = "1.0";
			public void LogEvent(string eventName, IDictionary<string, object> parameters) { lock (Events) Events.Add((eventName, parameters)); }
			public void SetUserProperty(string name, string value) { lock (Events) Properties[name] = value; }
			public void Error(string tag, string message) { }
			public void Debug(string tag, string message) { }
			/// <summary>
			/// Always picks the Android value.
			/// </summary>
			public T Select<T>(T android, T ios) => android;
			public string GetAppVersion() => AppVersion;
			public string GetBuildNumber() => "1";

			/// <summary>
			/// Parameters of the most recent event with that name, matched on the enum's ToString.
			/// It throws if none was logged, which fails the test.
			/// </summary>
			public IDictionary<string, object> Last(AnalyticsEvent analyticsEvent)
			{
				lock (Events) return Events.Last(it => it.Name == analyticsEvent.ToString()).Parameters;
			}
		}

		/// <summary>A scanner whose scan returns or throws what Scan does; counts enrolments and disables.</summary>
		private class Biometrics : IBiometricsController
		{
			public BiometricsFlags BiometricsFlags { get; set; }
			/// <summary>
			/// The default yields a null token, the case the invalidated-biometrics test relies on.
			/// </summary>
			public Func<string> Scan = () => null;
			public int Enabled, Disabled;
			/// <summary>
			/// Task.Run makes a throwing Scan fault the returned task rather than throw from the
			/// call itself.
			/// </summary>
			public Task<string> AuthenticateForRefreshToken() => Task.Run(Scan);
			public Task EnableBiometrics() { Enabled++; return Task.CompletedTask; }
			public void DisableBiometrics() => Disabled++;
		}

		private readonly StandIn _standIn = new StandIn();
		private readonly Platform _platform = new Platform();
		private readonly Biometrics _biometrics = new Biometrics();
		private readonly DeepLinkParser _links = new DeepLinkParser();
		private LoginViewModel _vm;
		/// <summary>
		/// Hot replay recorders attached in NewViewModel; each keeps every value its stream has
		/// emitted since.
		/// </summary>
		private IConnectableObservable<AlertViewData> _alerts;
		private IConnectableObservable<Nav> _nav;
		private IConnectableObservable<Uri> _opened;
		private IConnectableObservable<bool> _loading;

		public void Dispose() => _standIn.Dispose();

		/// <summary>A new view model whose alerts, navigation, opened URIs and loading states are recorded from now on.</summary>
		private LoginViewModel NewViewModel()
		{
			// _platform fills four parameters, one for each interface it implements. AppUpdater
			// reads the same version provider, so AppVersion must be set before this call.
			_vm = new LoginViewModel(_platform, new AnalyticsController(_platform), _platform, _standIn.Configuration, _standIn.SecureStore,
				_links, _biometrics, _standIn.UserAccess, _standIn.Repository, _platform, new AppUpdater(_platform, _standIn.Configuration), _standIn.SettingsStore);
			_alerts = Record(_vm.LoginError);
			_nav = Record(_vm.NavEvent);
			_opened = Record(_vm.OpenInWebView);
			_loading = Record(_vm.IsLoading);
			return _vm;
		}

		private static IConnectableObservable<T> Record<T>(IObservable<T> source)
		{
			// Replay buffers every value and Connect subscribes at once, so emissions made before
			// a test reads them are kept.
			var recorded = source.Replay();
			recorded.Connect();
			return recorded;
		}

		private static T First<T>(IObservable<T> source) => source.FirstAsync().Timeout(Wait).Wait();

		/// <summary>The values recorded so far.</summary>
		private static List<T> SoFar<T>(IObservable<T> recorded)
		{
			var values = new List<T>();
			// A replayed stream hands its buffered values to a new subscriber during Subscribe.
			// Disposing at once therefore yields exactly what has been emitted so far, and later
			// values are missed.
			recorded.Subscribe(values.Add).Dispose();
			return values;
		}

		private void SignIn(string username, string password)
		{
			_vm.HandleUsernameChanged(username);
			_vm.HandlePasswordChanged(password);
			// Username and password are set before the press so the login uses them.
			_vm.HandleLoginButtonPressed();
		}

		/// <summary>Waits for the dashboard and for loading to end, so every step of the sign-in has run.</summary>
		private void WaitForDashboard()
		{
			Assert.Equal(Nav.Dashboard, First(_nav));
			First(_vm.IsLoading.Where(it => !it));
		}

		private LoginAlertViewData Alert(ErrorType errorType)
		{
			// First on the recorder returns the earliest alert, waiting up to Wait if none has
			// come yet.
			var alert = Assert.IsType<LoginAlertViewData>(First(_alerts));
			Assert.Equal(errorType, alert.ErrorType);
			return alert;
		}

		[Fact]
		public void GoodCredentials_SelectsFirstPlanNotInConversionAndOpensDashboard()
		{
			NewViewModel();
			// The username padded with spaces still signs in.
			SignIn(" " + StandIn.Avery + " ", StandIn.AveryPassword);
			WaitForDashboard();

			// One request: false, true, false.
			Assert.Equal(new[] { false, true, false }, SoFar(_loading));
			// 41001 is the first of the account's plans not in conversion; 63003 comes before it
			// but is in conversion.
			Assert.Equal(41001, _standIn.Repository.GetSelectedPlanIid());
			Assert.Equal(new Dictionary<string, object> { ["login_status"] = "Success", ["login_attempts"] = 1 }, _platform.Last(AnalyticsEvent.LoginUsername));
			// Exactly these four user properties are set after a password sign-in with biometrics
			// unavailable and remember me off.
			Assert.Equal(new Dictionary<string, string>
			{
				["UserId"] = "41001", ["BrandName"] = "Employeemobile", ["BiometricStatus"] = "NotAvailable", ["RememberMe"] = "Off"
			}, _platform.Properties);
		}

		[Theory]
		[InlineData("", StandIn.AveryPassword)]
		[InlineData(StandIn.Avery, "")]
		public void BlankUsernameOrPassword_BadCredentialsAlertWithoutRequest(string username, string password)
		{
			NewViewModel();
			SignIn(username, password);

			Alert(ErrorType.BadUsernamePassword);
			// Only the initial false: no request was made, and the controller's UserName stays
			// null.
			Assert.Equal(new[] { false }, SoFar(_loading));
			Assert.Null(_standIn.UserAccess.UserName);
		}

		[Fact]
		public void WrongPassword_BadCredentialsAlertFromServer()
		{
			NewViewModel();
			SignIn(StandIn.Avery, "Harbor#2024");

			Alert(ErrorType.BadUsernamePassword);
			Assert.Equal(new[] { false, true, false }, SoFar(_loading));
		}

		[Fact]
		public void LockedAccount_UnlockOpensUnlockPageForUsername()
		{
			NewViewModel();
			SignIn(StandIn.Casey, StandIn.CaseyPassword);

			// The alert's primary button opens the unlock page, with the username as a query
			// parameter.
			Alert(ErrorType.AccountLocked).PrimaryButtonAction();

			Assert.Equal(new Uri(AccountUrl + "unlockaccount/mobileapp?username=" + StandIn.Casey), First(_opened));
		}

		[Fact]
		public void EveryPlanInConversion_AlertAndDashboardCacheDropped()
		{
			NewViewModel();
			SignIn(StandIn.Morgan, StandIn.MorganPassword);

			// When every plan is in conversion, the view model alerts and does not navigate.
			Alert(ErrorType.PlanInConversion);
			Assert.Empty(SoFar(_nav));
			// Unlike ApiTests' Dashboard_KeptUntilInvalidated, a later login reads the new
			// account's plan at once, showing the conversion path dropped the earlier dashboard
			// result.
			_standIn.UserAccess.Login(StandIn.Jordan, StandIn.JordanPassword).Wait();
			Assert.Equal(52002, Assert.Single(_standIn.Repository.GetDashboardDataObservable().Wait().Plans).IId);
		}

		[Fact]
		public void MaintenanceAtSignIn_ShowsServerNotice()
		{
			NewViewModel();
			SignIn(StandIn.Sam, StandIn.SamPassword);

			var alert = First(_alerts);
			// The maintenance notice arrives as a plain AlertViewData rather than the login error
			// type.
			Assert.IsNotType<LoginAlertViewData>(alert);
			Assert.Equal("Plan data is unavailable during scheduled maintenance. Please try again later.", alert.Message);
		}

		[Fact]
		public void NoServer_NoConnectionAlert()
		{
			// The second StandIn is disposed right after its Url is read, so SignInUrl points at a
			// server that no longer answers.
			using (var stopped = new StandIn())
				_standIn.Configuration["SignInUrl"] = stopped.Url + "/auth";
			NewViewModel();
			SignIn(StandIn.Avery, StandIn.AveryPassword);

			Alert(ErrorType.NoConnection);
		}

		[Fact]
		public void RememberMe_StoredAndShownByNewViewModel()
		{
			// The flag is set before sign-in so the login stores the username; a new view model
			// then reads back both the flag and the username.
			NewViewModel().HandleRememberMeChanged(true);
			SignIn(StandIn.Jordan, StandIn.JordanPassword);
			WaitForDashboard();

			Assert.True(_standIn.UserAccess.ShouldRememberUserName);
			Assert.Equal("On", _platform.Properties["RememberMe"]);
			NewViewModel();
			Assert.True(First(_vm.RememberMeValue));
			Assert.Equal(StandIn.Jordan, First(_vm.UsernameValue));
		}

		[Fact]
		public void HelpAndSignUp_OpenAccountPages()
		{
			NewViewModel();
			// Recorded before the help press so the prompt is caught; the prompt's buttons are
			// pressed only after it has arrived.
			var prompts = Record(_vm.LoginHelpPrompt);
			_vm.HandleHelpPressed();
			First(prompts);
			_vm.HandleLoginHelpPromptForgotUsernamePressed();
			_vm.HandleLoginHelpPromptForgotPasswordPressed();
			_vm.HandleSignUpPressed();

			// Three pages open in press order: forgotten username, forgotten password, then
			// sign-up.
			Assert.Equal(new[] { "ForgotUsername", "ForgotPassword/VerificationMethod", "Setup/Identity" }.Select(it => new Uri(AccountUrl + it)),
				SoFar(_opened));
		}

		[Fact]
		public void ForcedUpdate_UpdateAlertAndNoSignIn()
		{
			// Set before NewViewModel. With this version the press shows the update alert, no
			// login happens and nothing is stored.
			_platform.AppVersion = "0.9";
			NewViewModel();
			SignIn(StandIn.Avery, StandIn.AveryPassword);

			Assert.Equal(AppUpdater.AlertMessage, First(_alerts).Message);
			Assert.Null(_standIn.UserAccess.UserName);
			Assert.Empty(_standIn.SecureStore.Values);
		}

		[Fact]
		public void LoginLink_SetsUsername()
		{
			NewViewModel();
			// Parsed after NewViewModel exists, so the link's username reaches this view model.
			_links.ParseUrl("employeemobile://login?username=" + StandIn.Jordan);

			Assert.Equal(StandIn.Jordan, First(_vm.UsernameValue));
		}

		[Fact]
		public async Task Biometrics_SignsInWithStoredRefreshToken()
		{
			// A real login supplies a refresh token. Clearing the store afterwards leaves the
			// scan's return value as the only token available.
			_standIn.UserAccess.Login(StandIn.Avery, StandIn.AveryPassword).Wait();
			var refreshToken = _standIn.SecureStore.GetString(RefreshTokenKey);
			_standIn.SecureStore.Values.Clear();
			// These three flags make the biometrics button visible.
			_biometrics.BiometricsFlags = BiometricsFlags.HardwareAvailable | BiometricsFlags.UserEnabled | BiometricsFlags.LoginIsAvailable;
			_biometrics.Scan = () => refreshToken;
			NewViewModel();
			Assert.True(First(_vm.BiometricsButtonVisible));

			await _vm.HandleBiometricsButtonPressed();
			WaitForDashboard();

			Assert.Equal(new Dictionary<string, object> { ["login_status"] = "Success", ["login_prompt_count"] = 1 }, _platform.Last(AnalyticsEvent.LoginBiometric));
			Assert.Equal("Enabled", _platform.Properties["BiometricStatus"]);
		}

		[Fact]
		public async Task Biometrics_Cancel_ReportedWithoutAlert()
		{
			_biometrics.Scan = () => throw new OperationCanceledException();
			NewViewModel();
			await _vm.HandleBiometricsButtonPressed();

			Assert.Equal("Cancel", _platform.Last(AnalyticsEvent.LoginBiometric)["error_source"]);
			Assert.Empty(SoFar(_alerts));
		}

		/// <summary>
		/// Each row pairs a scanner error with the resource key of its message and with the event
		/// that is logged only when the alert's OK action runs. GetString looks the text up by that
		/// key.
		/// </summary>
		[Theory]
		[InlineData(BiometricsException.ExceptionType.TooManyAttemptsTemporary, nameof(LocalizedStrings.Login_Biometrics_Too_Many_Attempts_Temporary), AnalyticsEvent.LoginErrorBiometricScannerTimeout)]
		[InlineData(BiometricsException.ExceptionType.TooManyAttemptsPermanent, nameof(LocalizedStrings.Login_Biometrics_Too_Many_Attempts_Permanent), AnalyticsEvent.LoginErrorBiometricScannerLocked)]
		public async Task Biometrics_TooManyAttempts_AlertAndReportOnOk(BiometricsException.ExceptionType error, string message, AnalyticsEvent okEvent)
		{
			_biometrics.Scan = () => throw new BiometricsException(error);
			NewViewModel();
			await _vm.HandleBiometricsButtonPressed();

			var alert = First(_alerts);
			Assert.Equal(LocalizedStrings.ResourceManager.GetString(message), alert.Message);
			alert.PrimaryButtonAction();
			// The OK event is logged with an empty parameter set.
			Assert.Empty(_platform.Last(okEvent));
		}

		[Fact]
		public async Task Biometrics_Invalidated_DisablesAndHidesButton()
		{
			// Scan is left at its default, so the scan returns a null token. The view model then
			// disables biometrics once, hides the button and logs Authentication Error.
			_biometrics.BiometricsFlags = BiometricsFlags.HardwareAvailable | BiometricsFlags.UserEnabled | BiometricsFlags.LoginIsAvailable;
			NewViewModel();
			await _vm.HandleBiometricsButtonPressed();

			Assert.False(First(_vm.BiometricsButtonVisible));
			Assert.Equal(1, _biometrics.Disabled);
			Assert.Equal("Authentication Error", _platform.Last(AnalyticsEvent.LoginBiometric)["error_source"]);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public async Task Enrolment_AfterPasswordSignIn_AnswerThenDashboard(bool yes)
		{
			// With hardware available but biometrics not enabled, the view model asks to enable
			// them after the password sign-in and holds navigation back until the prompt is
			// answered.
			_biometrics.BiometricsFlags = BiometricsFlags.HardwareAvailable;
			NewViewModel();
			var prompts = Record(_vm.EnableBiometricsPrompt);
			SignIn(StandIn.Avery, StandIn.AveryPassword);
			First(prompts);
			Assert.Empty(SoFar(_nav));

			if (yes)
				await _vm.OnEnableBiometricsYesPressed();
			else
				_vm.OnEnableBiometricsNoPressed();
			WaitForDashboard();

			// Yes enables once and No disables once; neither answer does both.
			Assert.Equal((yes ? 1 : 0, yes ? 0 : 1), (_biometrics.Enabled, _biometrics.Disabled));
			Assert.Equal(yes ? "Yes" : "No", _platform.Last(AnalyticsEvent.LoginBiometricEnrollmentSelection)["enrollment_selection"]);
		}
	}
}
