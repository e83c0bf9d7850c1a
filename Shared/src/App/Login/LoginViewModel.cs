/*
 * Runs the login screen. It keeps the typed username and password, signs in with credentials or
 * biometrics, and sends results to the view through Rx subjects for navigation, alerts, web pages
 * to open, prompts and loading state. Every sign-in path first goes through CheckForUpdate, which
 * shows a forced-update alert and ends the chain when an update is required. A successful sign-in
 * leads to GetDashboardDataAndLogin, which loads plans and then shows an access alert, opens the
 * plan picker or opens the dashboard. A shared LoadingStateTracker is raised before each
 * asynchronous step and lowered on its outcome, and the login button checks it.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Autofac;
using Shared.Resources.Localization;
using Shared.Source.Analytics;
using Shared.Source.Api.Veldania;
using Shared.Source.Api.Auth;
using Shared.Source.Api.Support;
using Shared.Source.App.Base;
using Shared.Source.Biometrics;
using Shared.Source.Config;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.Platform;
using Shared.Source.Platform.DeepLinks;
using Shared.Source.Session;
using Shared.Source.Util;
using Shared.Source.Util.DevelopmentFeatureFlags;
using Shared.Source.Util.Extensions;
using Channel = System.Reactive.Subjects.Subject<System.Reactive.Unit>;

namespace Shared.Source.App.Login
{
  /// <summary>
  /// Overrides the base class's biometric callbacks for cancel, error, invalidation, setup success
  /// and login success. They log analytics and then continue the login flow or report the failure
  /// to the view. SetUp starts the logout listener and the automatic biometric attempt, and
  /// TearDown drops the subscriptions that SetUp added.
  /// </summary>
  public class LoginViewModel : BaseBiometricsViewModel, IViewModel
  {
    /// <summary>
    /// Secure-store key for the remembered username. The constructor reads it only when remember-me
    /// is on, and removes the entry if reading it throws.
    /// </summary>
    private const string UsernameSecureStoreKey = "UsernameSecureStoreKey";

    /// <summary>
    /// Each path is joined in the constructor with only the scheme and host of MyAccountUrl, so any
    /// path, port or query on the configured URL is not carried over.
    /// </summary>
    private const string ForgotUsernameUrlPath = "/employeemobile/account/ForgotUsername";
    private const string ForgotPasswordUrlPath = "/employeemobile/account/ForgotPassword/VerificationMethod";
    private const string SignUpUrlPath = "/employeemobile/account/Setup/Identity";
    private const string UnlockAccountUrlPath = "/employeemobile/account/unlockaccount/mobileapp";

    /// <summary>
    /// Values pushed on NavEvent. The two debug values are emitted only under the Local or DevAlpha
    /// configuration, through IfDebugMenuIsAllowedNavigateTo.
    /// </summary>
    public enum NavigationDestination
    {
      PlanPicker,
      Dashboard,
      DebugMenu,
      DebugMenuFloatingButton
    }

    /// <summary>
    /// Expression-bodied, so each access reads LocalizedStrings again instead of keeping a value
    /// from the first access.
    /// </summary>
    public static string UsernamePlaceholder => LocalizedStrings.Login_Username_Placeholder;
    public static string PasswordPlaceholder => LocalizedStrings.Login_Password_Placeholder;
    public static string RememberMeTitle => LocalizedStrings.Login_RememberMe_Title;
    public static string HelpLinkTitle => LocalizedStrings.Login_HelpLink_Title;

    public static string SignUpLinkTitle => LocalizedStrings.Login_SignUpLink_Title;

    public static string IosBiometricsEnrollmentTitle => LocalizedStrings.Ios_Biometrics_Enrollment_Title;
    public static string AndroidBiometricsEnrollmentTitle => LocalizedStrings.Android_Biometrics_Enrollment_Title;

    public static string IosBiometricsEnrollmentMessage => LocalizedStrings.Ios_Biometrics_Enrollment_Message;
    public static string AndroidBiometricsEnrollmentMessage => LocalizedStrings.Android_Biometrics_Enrollment_Message;

    public static string YesButtonTitle => LocalizedStrings.Yes;
    public static string NoButtonTitle => LocalizedStrings.No;
    public static string CancelButtonTitle => LocalizedStrings.Cancel;

    public static string HelpModalTitle => LocalizedStrings.Login_Help_Modal_Title;
    public static string HelpModalMessage => LocalizedStrings.Login_Help_Modal_Message;
    public static string HelpModalForgotUsername => LocalizedStrings.Login_Help_Modal_ForgotUsername;
    public static string HelpModalForgotPassword => LocalizedStrings.Login_Help_Modal_ForgotPassword;

    public static string ShowPasswordAccessibilityString => AccessibilityStrings.Show_Password;
    public static string SubmitButtonAccessibilityString => AccessibilityStrings.Submit_Button;
    public static string RememberMeToggleAccessibilityString => AccessibilityStrings.Remember_Me_Toggle;
    public static string LoginHelpButtonAccessibilityString => AccessibilityStrings.Login_Help_Button;

    public static string SignUpButtonAccessibilityString => AccessibilityStrings.Sign_Up_Button;
    public static string FacialRecognitionButtonAccessibilityString => AccessibilityStrings.Facial_Recognition_Button;
    public static string FingerprintButtonAccessibilityString => AccessibilityStrings.Fingerprint_Button;
    public static string BiometricsButtonAccessibilityString => AccessibilityStrings.Biometrics_Button;

    /// <summary>
    /// The subjects below are exposed as IObservable so the view can subscribe but cannot push
    /// values of its own.
    /// </summary>
    public IObservable<Unit> StartUpdate => _startUpdate;
    public IObservable<NavigationDestination> NavEvent => _navEvent;
    public IObservable<AlertViewData> LoginError => _loginError;
    public IObservable<object> DashboardError => _dashboardError;
    public IObservable<object> LoginHelpPrompt => _loginHelpPrompt;
    public IObservable<Uri> OpenInWebView => _openInWebView;
    public IObservable<object> EnableBiometricsPrompt => _enableBiometricsPrompt;

    public IObservable<bool> BiometricsButtonVisible => _biometricsButtonVisible;

    public IObservable<bool> RememberMeValue => _rememberMeValue;

    public IObservable<string> UsernameValue => _usernameValue;

    public IObservable<bool> IsLoading => _loadingStateTracker.IsLoadingObservable;

    /// <summary>
    /// Plain subjects do not replay, so a view that subscribes after an event was raised misses it.
    /// The three BehaviorSubjects below replay their latest value to each new subscriber.
    /// </summary>
    private readonly Channel _startUpdate = new Channel();
    private readonly Subject<NavigationDestination> _navEvent = new Subject<NavigationDestination>();
    private readonly Subject<AlertViewData> _loginError = new Subject<AlertViewData>();
    private readonly Subject<object> _dashboardError = new Subject<object>();
    private readonly Subject<object> _loginHelpPrompt = new Subject<object>();
    private readonly Subject<Uri> _openInWebView = new Subject<Uri>();
    private readonly Subject<object> _enableBiometricsPrompt = new Subject<object>();
    /// <summary>
    /// Starts hidden. It is set from the LoginIsAvailable flag in the constructor and then changed
    /// by logout events, invalidation and refresh errors.
    /// </summary>
    private readonly BehaviorSubject<bool> _biometricsButtonVisible = new BehaviorSubject<bool>(false);
    private readonly BehaviorSubject<bool> _rememberMeValue = new BehaviorSubject<bool>(false);
    /// <summary>
    /// Starts as null and gets a value only from the remembered username or from a login deep link.
    /// </summary>
    private readonly BehaviorSubject<string> _usernameValue = new BehaviorSubject<string>(null);

    private readonly Uri _forgotUsernameUri;
    private readonly Uri _forgotPasswordUri;
    private readonly Uri _signUpUri;
    private readonly Uri _unlockAccountUri;

    /// <summary>
    /// Filled from the secure store, typed input or a deep link. It is used for credential login
    /// and for the unlock-account query.
    /// </summary>
    private string _username;
    /// <summary>
    /// Starts empty so that a login press before any typing fails the blank check instead of
    /// passing null on.
    /// </summary>
    private string _password = "";

    private readonly string _tag = typeof(LoginViewModel).FullName;

    private readonly ILogger _logger;
    private readonly IAnalyticsController _analytics;
    private readonly IPlatformAnalytics _platformAnalytics;
    private readonly IBiometricsController _biometricsController;
    private readonly IUserAccessController _userAccess;
    private readonly IVeldaniaRepository _veldaniaRepository;
    private readonly IPlatformSelector _platform;
    private readonly IAppUpdater _updater;
    private readonly ISettingsStore _settings;
    /// <summary>
    /// Public and writable. When false, SetUp skips the automatic biometric attempt that otherwise
    /// follows a passed update check.
    /// </summary>
    public bool ShouldShowBiometricsPrompt = true;

    /// <summary>
    /// Counts login presses since the last successful credential login, blank-field presses
    /// included. It is reported in analytics and reset in OnLoginSuccess.
    /// </summary>
    private int _loginAttempts;

    /// <summary>
    /// Each asynchronous step calls Increment once and must call Decrement once on each of its
    /// outcomes. A missing or extra Decrement leaves IsLoading wrong and can block or unblock the
    /// login button at the wrong time.
    /// </summary>
    private readonly LoadingStateTracker _loadingStateTracker = new LoadingStateTracker();

    /// <summary>
    /// Clear disposes the held subscriptions but keeps the container usable, so SetUp can add new
    /// ones after a TearDown.
    /// </summary>
    private CompositeDisposable _disposable = new CompositeDisposable();

    public LoginViewModel(ILogger logger,
      IAnalyticsController analytics,
      IPlatformAnalytics platformAnalytics,
      IAppConfiguration config,
      ISecureStore secureStore,
      IDeepLinkParser deepLinkParser,
      IBiometricsController biometricsController,
      IUserAccessController userAccessController,
      IVeldaniaRepository veldaniaRepository,
      IPlatformSelector platform,
      IAppUpdater updater,
      ISettingsStore settings) : base(biometricsController, platform)
    {
      _logger = logger;
      _analytics = analytics;
      _platformAnalytics = platformAnalytics;
      _biometricsController = biometricsController;
      _userAccess = userAccessController;
      _veldaniaRepository = veldaniaRepository;
      _platform = platform;
      _updater = updater;
      _settings = settings;

      // MyAccountUrl must be an absolute URL, because the Uri constructor throws otherwise and
      // construction of the view model fails.
      var myAccountUri = new Uri(config["MyAccountUrl"]);
      _forgotUsernameUri = new UriBuilder {Scheme = myAccountUri.Scheme, Host = myAccountUri.Host, Path = ForgotUsernameUrlPath}.Uri;
      _forgotPasswordUri = new UriBuilder {Scheme = myAccountUri.Scheme, Host = myAccountUri.Host, Path = ForgotPasswordUrlPath}.Uri;
      _signUpUri = new UriBuilder {Scheme = myAccountUri.Scheme, Host = myAccountUri.Host, Path = SignUpUrlPath}.Uri;
      _unlockAccountUri = new UriBuilder {Scheme = myAccountUri.Scheme, Host = myAccountUri.Host, Path = UnlockAccountUrlPath}.Uri;

      // The remember-me state is pushed before the username, and the username is loaded only when
      // that preference is on.
      var rememberMe = userAccessController.ShouldRememberUserName;
      _rememberMeValue.OnNext(rememberMe);
      if (rememberMe)
        try
        {
          _username = secureStore.GetString(UsernameSecureStoreKey);
          _usernameValue.OnNext(_username);
        }
        catch (Exception)
        {
          // A failed read leaves _username null and deletes the stored value, so the next launch
          // does not fail the same way.
          secureStore.RemoveString(UsernameSecureStoreKey);
        }

      // Visibility is computed once here. Later changes come only from the handlers that push to
      // this subject.
      _biometricsButtonVisible.OnNext(_biometricsController.BiometricsFlags.HasFlag(BiometricsFlags.LoginIsAvailable));

      // Deep links carrying login data prefill the username. Other link types are ignored in
      // OnDeepLinkReceived.
      deepLinkParser.DeepLinkDataReceived
        .SafeSubscribe(OnDeepLinkReceived);
    }

    /// <summary>
    /// Wires the logout listener into _disposable and starts one update check. If the check passes,
    /// a biometric login may start on its own.
    /// </summary>
    public void SetUp(ISetupData setupData = null)
    {
      var disposable = _userAccess.UserHasBeenLoggedOutEvent
        .ObserveOnCurrentThread()
        .SafeSubscribe(reason =>
        {
          switch (reason)
          {
            case LogoutReason.RefreshError:
              // A refresh failure shows an alert whose dismiss callback clears the refresh-error
              // event, and it hides the biometric button.
              var refreshTokenErrorData = new LoginAlertViewData(LoginAlertViewData.LoginErrorType.RefreshFailure, null, null, null, () =>
              {
                _userAccess.ClearRefreshErrorEvent();
              }, _platform.Select<PlatformId>(PlatformId.Android, PlatformId.IOS));
              _analytics.FireEvent(AnalyticsEvent.LoginErrorBiometricInvalidToken);
              _loginError.OnNext(refreshTokenErrorData);
              _biometricsButtonVisible.OnNext(false);
              break;
            // After biometrics are invalidated, button visibility is read again from the current
            // flags instead of being forced off.
            case LogoutReason.BiometricsInvalidated:
              _biometricsButtonVisible.OnNext(_biometricsController.BiometricsFlags.HasFlag(BiometricsFlags.LoginIsAvailable));
              break;
            default:
              break;
          }
        });
      _disposable.Add(disposable);

      // The callback runs only when CheckForUpdate emits, that is, when no forced update is
      // pending. The biometric login runs on a thread-pool task, and errors from the update check
      // go to OnLoginError.
      CheckForUpdate().Take(1).Subscribe(_ =>
      {
        if (ShouldShowBiometricsPrompt && _biometricsController.BiometricsFlags.HasFlag(BiometricsFlags.LoginIsAvailable))
          Task.Run(async () => { await LoginWithBiometrics(); });
      }, OnLoginError);

      _logger.Debug(_tag, "did set up");
    }

    public void ViewDidShow()
    {
      _analytics.FireEvent(AnalyticsEvent.ScreenLogin);
      // A null settings store, or a GetBool result of false, means the floating debug button is
      // not requested.
      if (_settings?.GetBool("ShowDebugMenuFloatingButtonOnStartupKey") ?? false)
      {
        IfDebugMenuIsAllowedNavigateTo(NavigationDestination.DebugMenuFloatingButton);
      }
    }

    public void TearDown()
    {
      _logger.Debug(_tag, "did tear down");
      _disposable.Clear();
    }

    public void HandleUsernameChanged(string username)
    {
      // The argument must not be null, because Trim on null throws. Trimming drops surrounding
      // whitespace before login.
      _username = username.Trim();
    }

    public void HandlePasswordChanged(string password)
    {
      // Stored exactly as typed. Surrounding spaces are kept and sent with the login request.
      _password = password;
    }

    public void HandleRememberMeChanged(bool shouldRemember)
    {
      // The preference is saved right away through user access. Analytics then record Enabled or
      // Disabled.
      _userAccess.SetShouldRememberUsername(shouldRemember);
      var switchStatusParameterValue = shouldRemember ? EventParameter.Value.Enabled : EventParameter.Value.Disabled;
      _analytics.FireEvent(AnalyticsEvent.LoginRememberMeSwitch, EventParameter.Name.SwitchStatus, switchStatusParameterValue, EventParameter.Type.Value);
    }

    public void HandleLogoTapped()
    {
      IfDebugMenuIsAllowedNavigateTo(NavigationDestination.DebugMenu);
    }

    public void HandleLoginButtonPressed()
    {
      // Presses are ignored while any tracked step is still running, so a second press cannot
      // start a parallel login.
      if (_loadingStateTracker.IsLoading)
        return;
      Login(_username, _password);
    }

    public async Task HandleBiometricsButtonPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginBiometricTrigger);
      // On success or failure the base class calls back into the OnBiometric overrides below.
      await LoginWithBiometrics();
    }

    public void HandleHelpPressed()
    {
      // The view answers this prompt through the three HandleLoginHelpPrompt handlers below.
      _loginHelpPrompt.OnNext();
      _analytics.FireEvent(AnalyticsEvent.LoginHelpLink);
    }

    public void HandleSignUpPressed()
    {
      _openInWebView.OnNext(_signUpUri);
      _analytics.FireEvent(AnalyticsEvent.SignUpLink);
    }

    public void HandleLoginHelpPromptForgotUsernamePressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginNeedHelp, EventParameter.Name.HelpSelection, EventParameter.Value.ForgotUsername, EventParameter.Type.Value);
      _openInWebView.OnNext(_forgotUsernameUri);
    }

    public void HandleLoginHelpPromptForgotPasswordPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginNeedHelp, EventParameter.Name.HelpSelection, EventParameter.Value.ForgotPassword, EventParameter.Type.Value);
      _openInWebView.OnNext(_forgotPasswordUri);
    }

    public void HandleLoginHelpPromptCancelPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginNeedHelp, EventParameter.Name.HelpSelection, EventParameter.Value.Cancel, EventParameter.Type.Value);
    }

    public void HandleIncorrectUsernamePasswordLoginHelpPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginErrorOops, EventParameter.Name.ErrorSelection, EventParameter.Value.LoginHelp, EventParameter.Type.Value);
      _loginHelpPrompt.OnNext();
    }

    public void HandleIncorrectUsernamePasswordRetryPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginErrorOops, EventParameter.Name.ErrorSelection, EventParameter.Value.Retry, EventParameter.Type.Value);
    }

    /// <summary>
    /// Reached only as the unlock button action of the account-locked alert built in
    /// MapExceptionToErrorViewData.
    /// </summary>
    private void HandleAccountLockedUnlockButtonPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginErrorAccountLocked, EventParameter.Name.ErrorSelection, EventParameter.Value.UnlockAccount, EventParameter.Type.Value);
      // The username is percent-encoded, and a null username becomes "username=". For example, "a
      // b" becomes "username=a%20b".
      var urlBuilder = new UriBuilder(_unlockAccountUri) { Query = $"username={Uri.EscapeDataString(_username ?? string.Empty)}" };
      _openInWebView.OnNext(urlBuilder.Uri);
    }

    private void HandleAccountLockedCancelPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginErrorAccountLocked, EventParameter.Name.ErrorSelection, EventParameter.Value.Cancel, EventParameter.Type.Value);
    }

    public void HandleNoNetworkOkPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginErrorNoConnection);
    }

    public void HandleServerTimeoutOkPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginErrorServerTimeout);
    }

    private void HandlePlanNotAvailableOkPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginErrorUpdatingPlan);
    }

    /// <summary>
    /// Emits StartUpdate and then shows the same dialog again, so the forced-update alert reappears
    /// after every press.
    /// </summary>
    private void HandleUpdateOkPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.ForceUpdateAppPromptSelection);
      _startUpdate.OnNext();
      PresentForceUpdateDialog();
    }

    public async Task OnEnableBiometricsYesPressed()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginBiometricEnrollmentSelection, EventParameter.Name.EnrollmentSelection, EventParameter.Value.Yes, EventParameter.Type.Value);
      // On success the base class calls OnBiometricSetupSuccess, which continues to the dashboard.
      await SetUpBiometrics();
    }

    public void OnEnableBiometricsNoPressed()
    {
      // Declining turns biometrics off and goes on to the dashboard with the credentials that were
      // already accepted.
      _biometricsController.DisableBiometrics();
      GetDashboardDataAndLogin();
      _analytics.FireEvent(AnalyticsEvent.LoginBiometricEnrollmentSelection, EventParameter.Name.EnrollmentSelection, EventParameter.Value.No, EventParameter.Type.Value);
    }

    /// <summary>
    /// Cancelling only logs. It shows no alert and leaves the loading state alone.
    /// </summary>
    protected override void OnBiometricAuthenticateCancel(int attemptsCount)
    {
      _logger.Debug(_tag, "OnAuthenticatePromptCancel");
      _analytics.FireEvent(AnalyticsEvent.LoginBiometric,
        EventParameter.Name.LoginStatus, EventParameter.Value.Failure, EventParameter.Type.Value,
        EventParameter.Name.ErrorSource, EventParameter.Value.Cancel, EventParameter.Type.Value,
        EventParameter.Name.LoginPromptCount, attemptsCount, EventParameter.Type.Value);
    }

    protected override void OnBiometricAuthenticateError(int attemptsCount, BiometricsException.ExceptionType? error = null)
    {
      _logger.Debug(_tag, "OnAuthenticateError");
      _analytics.FireEvent(AnalyticsEvent.LoginBiometric,
        EventParameter.Name.LoginStatus, EventParameter.Value.Failure, EventParameter.Type.Value,
        EventParameter.Name.ErrorSource, EventParameter.Value.ErrorBiometricAuthentication, EventParameter.Type.Value,
        EventParameter.Name.LoginPromptCount, attemptsCount, EventParameter.Type.Value);
      // A null error, or any type other than the two too-many-attempts cases, gets the general
      // message.
      var message = error switch
      {
        BiometricsException.ExceptionType.TooManyAttemptsTemporary => LocalizedStrings.Login_Biometrics_Too_Many_Attempts_Temporary,
        BiometricsException.ExceptionType.TooManyAttemptsPermanent => LocalizedStrings.Login_Biometrics_Too_Many_Attempts_Permanent,
        _ => LocalizedStrings.Login_Biometrics_General_Error_Message,
      };
      // The OK button only logs analytics, and only for the two lockout cases. Every other case
      // gets no action.
      var primaryButtonAction = error switch
      {
        BiometricsException.ExceptionType.TooManyAttemptsTemporary => (System.Action) (() =>
          _analytics.FireEvent(AnalyticsEvent.LoginErrorBiometricScannerTimeout)),
        BiometricsException.ExceptionType.TooManyAttemptsPermanent => (System.Action) (() =>
          _analytics.FireEvent(AnalyticsEvent.LoginErrorBiometricScannerLocked)),
        _ => null,
      };

      var alertViewData = new AlertViewData
      {
        Message = message,
        Title = LocalizedStrings.Oops,
        PrimaryButtonText = LocalizedStrings.OK,
        PrimaryButtonAction = primaryButtonAction
      };
      _loginError.OnNext(alertViewData);
    }

    /// <summary>
    /// Hides the biometric button and logs. It shows no alert, so the user can still sign in with
    /// credentials.
    /// </summary>
    protected override void OnBiometricsInvalidated(int attemptsCount)
    {
      _logger.Debug(_tag, "OnBiometricAuthenticateNullRefreshToken");
      _biometricsButtonVisible.OnNext(false);
      _analytics.FireEvent(AnalyticsEvent.LoginBiometric,
        EventParameter.Name.LoginStatus, EventParameter.Value.Failure, EventParameter.Type.Value,
        EventParameter.Name.ErrorSource, EventParameter.Value.ErrorBiometricAuthentication, EventParameter.Type.Value,
        EventParameter.Name.LoginPromptCount, attemptsCount, EventParameter.Type.Value);
    }

    protected override void OnBiometricSetupSuccess(int attemptsCount)
    {
      // After setup succeeds the attempt count is reset before the dashboard load starts.
      ResetAttemptCount();
      GetDashboardDataAndLogin();
      _analytics.FireEvent(AnalyticsEvent.LoginBiometric,
        EventParameter.Name.LoginStatus, EventParameter.Value.Success, EventParameter.Type.Value,
        EventParameter.Name.LoginPromptCount, attemptsCount, EventParameter.Type.Value);
    }

    /// <summary>
    /// The refresh runs only if the update check passes. TakeLast(1) reports success once, after
    /// the refresh sequence completes; if it completes with nothing to report, as when a forced
    /// update is pending, the loading count is released then.
    /// </summary>
    protected override void OnBiometricLoginSuccess(int attemptsCount, string refreshToken)
    {
      ResetAttemptCount();
      _loadingStateTracker.Increment();
      // OnRefreshSuccess lowers the tracker itself, so the completion handler must not lower it
      // again. When the chain errors, OnCompleted is not called, and OnRefreshError lowers the
      // tracker instead.
      var refreshed = false;
      CheckForUpdate()
        .SelectMany(_ => _userAccess.Refresh(refreshToken))
        .TakeLast(1)
        .Subscribe(_ => { refreshed = true; OnRefreshSuccess(attemptsCount); }, err => OnRefreshError(attemptsCount, err),
          () => { if (!refreshed) _loadingStateTracker.Decrement(); });
    }

    /// <summary>
    /// The counter is raised before validation, so blank submissions count as attempts.
    /// </summary>
    private void Login(string username, string password)
    {
      _loginAttempts++;
      if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
      {
        OnBlankUsernameOrPassword();
        return;
      }

      _loadingStateTracker.Increment();
      // Login runs only after the update check emits, so credentials are never sent while a forced
      // update is pending; the chain then completes empty and the loading count is released.
      var loggedIn = false;
      // Only the last value from the login sequence reaches OnLoginSuccess, which lowers the
      // tracker. On error, OnLoginError lowers it, and the completion handler does not run.
      CheckForUpdate()
        .SelectMany(_ => _userAccess.Login(username, password))
        .TakeLast(1)
        .Subscribe(x => { loggedIn = true; OnLoginSuccess(x); }, OnLoginError, () => { if (!loggedIn) _loadingStateTracker.Decrement(); });
    }

    private void PresentForceUpdateDialog()
    {
      // The alert has no title, and its button leads to HandleUpdateOkPressed, which shows this
      // dialog again.
      _loginError.OnNext(new AlertViewData
      {
        Message = AppUpdater.AlertMessage,
        PrimaryButtonText = AppUpdater.AlertButtonTitle,
        PrimaryButtonAction = HandleUpdateOkPressed
      });
    }

    /// <summary>
    /// Take(1) keeps a single update decision. False maps to a Unit; true shows the dialog and maps
    /// to null, which FilterNonNull drops. For example, if ShouldUpdate emits true, the dialog is
    /// shown and the result completes with no value, so nothing chained after it runs.
    /// </summary>
    private IObservable<Unit> CheckForUpdate()
    {
      return _updater.ShouldUpdate()
        .Take(1)
        .Select(shouldUpdate =>
        {
          if (!shouldUpdate)
            return new Unit?(Unit.Default);
          PresentForceUpdateDialog();
          return null;
        })
        .FilterNonNull();
    }

    private void OnLoginError(Exception ex)
    {
      // The tracker is lowered before the alert is built. A maintenance-window alert takes
      // priority over the mapped error.
      _loadingStateTracker.Decrement();
      var viewData = CheckForMaintenanceWindow(ex) ?? MapExceptionToErrorViewData(ex);
      // The mapper returns null only for an invalid refresh token. In that case no alert is shown,
      // but the failure analytics below still fire.
      if (viewData != null)
        _loginError.OnNext(viewData);
      var errorSourceEventParameter = EventParameter.MapExceptionErrorSourceParameter(ex);
      var loginStatusEventParameter = new EventParameter(EventParameter.Name.LoginStatus, EventParameter.Value.Failure, EventParameter.Type.Value);
      var loginAttemptEventParameter = new EventParameter(EventParameter.Name.LoginAttempts, _loginAttempts, EventParameter.Type.Value);
      _analytics.FireEvent(AnalyticsEvent.LoginUsername, loginStatusEventParameter, errorSourceEventParameter, loginAttemptEventParameter);
    }

    private void OnLoginSuccess(Unit _)
    {
      // If the user can set up biometrics, the enrollment prompt is shown instead of loading the
      // dashboard. The success event then fires only on the non-prompt path.
      if (_biometricsController.BiometricsFlags.UserCanSetUp())
        _enableBiometricsPrompt.OnNext();
      else
      {
        GetDashboardDataAndLogin();
        _analytics.FireEvent(AnalyticsEvent.LoginUsername, EventParameter.Name.LoginStatus, EventParameter.Value.Success, EventParameter.Type.Value, EventParameter.Name.LoginAttempts, _loginAttempts, EventParameter.Type.Value);
      }

      // Attempts are reset and the login step's tracker count released on both paths. This
      // Decrement runs after GetDashboardDataAndLogin has called Increment, so the tracker does
      // not drop to zero between the two steps.
      _loginAttempts = 0;
      _loadingStateTracker.Decrement();
    }

    /// <summary>
    /// Loads the dashboard, filters and sorts its plans, and then shows an alert, the plan picker
    /// or the dashboard. It lowers the tracker once on success and once on error.
    /// </summary>
    private void GetDashboardDataAndLogin()
    {
      _loadingStateTracker.Increment();
      _veldaniaRepository.GetDashboardDataObservable()
        .Select(it => it.Plans)
        .Select(plans => plans.FilterAndSort())
        .Subscribe(plans =>
        {
          _loadingStateTracker.Decrement();
          var planList = plans.ToList();
          // An empty list, or one where every plan is in conversion, shows the access alert. For
          // example, two plans that are both in conversion give a count of 0 and so the alert.
          if (planList.Count(plan => !plan.PlanIsInConversion) == 0)
          {
            ShowAccessNotAvailableMessage();
          }
          else if (planList.Count > 1 && DevelopmentFeatureFlags.IsEnabled(FeatureFlag.PlanPicker))
          {
            SetBiometricsStateAnalyticsUserProperty();
            SetRememberMeAnalyticsUserProperty();
            _navEvent?.OnNext(NavigationDestination.PlanPicker);
          }
          else
          {
            // The list is not empty here, because an empty list takes the first branch. The first
            // plan in FilterAndSort order is chosen even if it is in conversion, as long as some
            // other plan is not.
            var plan = planList.FirstOrDefault() ?? new DashboardModel.Plan();
            SetUserIdAnalyticsUserProperty(plan);
            SetBrandAnalyticsUserProperty(plan);
            SetBiometricsStateAnalyticsUserProperty();
            SetRememberMeAnalyticsUserProperty();
            _veldaniaRepository.SetSelectedPlanIid(plan.IId);
            _navEvent?.OnNext(NavigationDestination.Dashboard);
          }
        }, err =>
        {
          // Only known error types log a source value. Every error, known or not, emits
          // DashboardError and lowers the tracker.
          var errorType = (err as BaseException)?.ErrorType;
          switch (errorType)
          {
            case DashboardException.ExceptionType.InvalidBalance:
              _analytics.FireEvent(AnalyticsEvent.ScreenDashboardErrorSorry, EventParameter.Name.ErrorSource, EventParameter.Value.DashboardInvalidBalance, EventParameter.Type.Value);
              break;
            case NetworkException.ExceptionType.UnexpectedResponse:
              _analytics.FireEvent(AnalyticsEvent.ScreenDashboardErrorSorry, EventParameter.Name.ErrorSource, EventParameter.Value.DashboardResponseFailure, EventParameter.Type.Value);
              break;
            case NetworkException.ExceptionType.NoNetworkConnection:
              _analytics.FireEvent(AnalyticsEvent.ScreenDashboardErrorSorry, EventParameter.Name.ErrorSource, EventParameter.Value.ErrorNoConnection, EventParameter.Type.Value);
              break;
            case NetworkException.ExceptionType.Other:
              _analytics.FireEvent(AnalyticsEvent.ScreenDashboardErrorSorry, EventParameter.Name.ErrorSource, EventParameter.Value.ErrorOther, EventParameter.Type.Value);
              break;
            default:
              break;
          }
          _dashboardError.OnNext();
          _loadingStateTracker.Decrement();
        });
    }

    /// <summary>
    /// After the alert, the repository's dashboard response is invalidated.
    /// </summary>
    private void ShowAccessNotAvailableMessage()
    {
      var accessNotAvailableData = new LoginAlertViewData(LoginAlertViewData.LoginErrorType.PlanInConversion, HandlePlanNotAvailableOkPressed);
      _loginError.OnNext(accessNotAvailableData);
      _veldaniaRepository.InvalidateDashboardResponse();
    }

    /// <summary>
    /// This path never raised the tracker, so it does not lower it either.
    /// </summary>
    private void OnBlankUsernameOrPassword()
    {
      _analytics.FireEvent(AnalyticsEvent.LoginUsername,
        EventParameter.Name.LoginStatus, EventParameter.Value.Failure, EventParameter.Type.Value,
        EventParameter.Name.ErrorSource, EventParameter.Value.ErrorBadUsernamePassword, EventParameter.Type.Value,
        EventParameter.Name.LoginAttempts, _loginAttempts, EventParameter.Type.Value
      );
      _loginError.OnNext(new LoginAlertViewData(LoginAlertViewData.LoginErrorType.BadUsernamePassword,
        HandleIncorrectUsernamePasswordLoginHelpPressed, null, HandleIncorrectUsernamePasswordRetryPressed));
    }

    /// <summary>
    /// Maps a login or refresh error to an alert. The error type must be a NetworkException or
    /// AuthException enum value; any other type gets the generic alert.
    /// </summary>
    private LoginAlertViewData MapExceptionToErrorViewData(Exception e)
    {
      LoginAlertViewData viewData = null;
      switch ((e as BaseException)?.ErrorType)
      {
        case NetworkException.ExceptionType networkError:
          switch (networkError)
          {
            case NetworkException.ExceptionType.NoNetworkConnection:
            case NetworkException.ExceptionType.CertPinningFailure:
              viewData = new LoginAlertViewData(LoginAlertViewData.LoginErrorType.NoConnection, HandleNoNetworkOkPressed);
              break;
            case NetworkException.ExceptionType.ServerTimeout:
              viewData = new LoginAlertViewData(LoginAlertViewData.LoginErrorType.NoServer, HandleServerTimeoutOkPressed);
              break;
            case NetworkException.ExceptionType.UnexpectedResponse:
            case NetworkException.ExceptionType.Other:
              viewData = new LoginAlertViewData(LoginAlertViewData.LoginErrorType.Other);
              break;
            default:
              // An enum value not listed above throws ArgumentOutOfRangeException from this
              // mapper, and so from the error handler that called it.
              throw new ArgumentOutOfRangeException();
          }

          break;
        case AuthException.ExceptionType authError:
          switch (authError)
          {
            case AuthException.ExceptionType.InvalidUsernameOrPassword:
              viewData = new LoginAlertViewData(LoginAlertViewData.LoginErrorType.BadUsernamePassword,
                HandleIncorrectUsernamePasswordLoginHelpPressed, null, HandleIncorrectUsernamePasswordRetryPressed);
              break;
            case AuthException.ExceptionType.AccountLocked:
              viewData = new LoginAlertViewData(LoginAlertViewData.LoginErrorType.AccountLocked, HandleAccountLockedUnlockButtonPressed, null, HandleAccountLockedCancelPressed);
              break;
            case AuthException.ExceptionType.PlanNotAvailable:
              viewData = new LoginAlertViewData(LoginAlertViewData.LoginErrorType.PlanInConversion, HandlePlanNotAvailableOkPressed);
              break;
            case AuthException.ExceptionType.NotAuthenticated:
            case AuthException.ExceptionType.Other:
              viewData = new LoginAlertViewData(LoginAlertViewData.LoginErrorType.Other);
              break;
            // Leaves viewData null, so callers show no alert for an invalid refresh token.
            case AuthException.ExceptionType.InvalidRefreshToken: break;
            default:
              throw new ArgumentOutOfRangeException();
          }

          break;
        // Covers exceptions that are not a BaseException, and BaseExceptions whose error type is
        // of another kind.
        default:
          viewData = new LoginAlertViewData(LoginAlertViewData.LoginErrorType.Other);
          break;
      }

      return viewData;
    }

    /// <summary>
    /// Returns null unless the error is a maintenance-window error, so callers fall back to the
    /// mapper.
    /// </summary>
    private AlertViewData CheckForMaintenanceWindow(Exception ex)
    {
      if (!(ex is MaintenanceWindowException maintenanceWindowException))
        return null;

      var displayLanguage = CultureHelper.GetDisplayLanguage();
      // Spanish display uses MessageEs. Every other language gets MessageEn.
      var message = displayLanguage switch
      {
        DisplayLanguage.Spanish => maintenanceWindowException.MessageEs,
        _ => maintenanceWindowException.MessageEn,
      };

      return new AlertViewData
      {
        Title = "",
        Message = message,
        PrimaryButtonText = LocalizedStrings.OK
      };
    }

    private void OnRefreshSuccess(int attemptsCount)
    {
      _analytics.FireEvent(AnalyticsEvent.LoginBiometric,
        EventParameter.Name.LoginStatus, EventParameter.Value.Success, EventParameter.Type.Value,
        EventParameter.Name.LoginPromptCount, attemptsCount, EventParameter.Type.Value);
      // GetDashboardDataAndLogin raises the tracker before this Decrement releases the refresh
      // step, so loading stays on between the two steps.
      GetDashboardDataAndLogin();
      _loadingStateTracker.Decrement();
    }

    private void OnRefreshError(int attemptsCount, Exception ex)
    {
      var errorSourceEventParameter = EventParameter.MapExceptionErrorSourceParameter(ex);
      var loginStatusEventParameter = new EventParameter(EventParameter.Name.LoginStatus, EventParameter.Value.Failure, EventParameter.Type.Value);
      var loginAttemptsEventParameter = new EventParameter(EventParameter.Name.LoginPromptCount, attemptsCount, EventParameter.Type.Value);
      _analytics.FireEvent(AnalyticsEvent.LoginBiometric, loginStatusEventParameter, errorSourceEventParameter, loginAttemptsEventParameter);
      // The tracker is lowered before mapping. A null mapping (invalid refresh token) returns
      // without an alert.
      _loadingStateTracker.Decrement();
      var viewData = CheckForMaintenanceWindow(ex) ?? MapExceptionToErrorViewData(ex);
      if (viewData == null)
        return;
      _loginError.OnNext(viewData);
    }

    private void OnDeepLinkReceived(IDeepLinkData deepLinkData)
    {
      if (!(deepLinkData is LoginDeepLinkData loginDeepLinkData))
        return;

      // A link without a username sets _username to null. The value is pushed whether or not
      // remember-me is on.
      _username = loginDeepLinkData.Username?.Trim();
      _usernameValue.OnNext(_username);
    }

    private void SetBiometricsStateAnalyticsUserProperty()
    {
      UserProperty.Value value;
      // Missing hardware gives NotAvailable whatever the UserEnabled flag says. Hardware present
      // with the user flag off gives Disabled.
      if (!_biometricsController.BiometricsFlags.HasFlag(BiometricsFlags.HardwareAvailable))
      {
        value = UserProperty.Value.NotAvailable;
      }
      else if (!_biometricsController.BiometricsFlags.HasFlag(BiometricsFlags.UserEnabled))
      {
        value = UserProperty.Value.Disabled;
      }
      else
      {
        value = UserProperty.Value.Enabled;
      }

      _analytics.SetUserProperty(UserProperty.Name.BiometricStatus, value);
    }

    private void SetRememberMeAnalyticsUserProperty()
    {
      var value = _userAccess.ShouldRememberUserName ? UserProperty.Value.On : UserProperty.Value.Off;
      _analytics.SetUserProperty(UserProperty.Name.RememberMe, value);
    }

    private void SetUserIdAnalyticsUserProperty(DashboardModel.Plan data)
    {
      // If the fallback empty plan was chosen, this records the default IId value as a string.
      var value = data.IId.ToString();
      _analytics.SetUserProperty(UserProperty.Name.UserId, value);
    }

    private void SetBrandAnalyticsUserProperty(DashboardModel.Plan data)
    {
      var value = data.GetBrandName();
      _analytics.SetUserProperty(UserProperty.Name.BrandName, value);
    }

    private void IfDebugMenuIsAllowedNavigateTo(NavigationDestination destination)
    {
      // Only the Local and DevAlpha configurations navigate. Every other configuration ignores the
      // request without any message.
      switch (AppConfiguration.CurrentConfiguration.Value)
      {
        case Configuration.Local:
        case Configuration.DevAlpha:
          _navEvent.OnNext(destination);
          break;
        default:break;
      }
    }
  }
}
