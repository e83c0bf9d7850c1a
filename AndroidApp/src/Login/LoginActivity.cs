/*
 * Runs the sign-in form from a LoginViewModel resolved out of a lifetime scope that belongs to
 * this activity. User edits and taps go into the view model as Handle calls. Its observable
 * outputs are subscribed from OnStart to OnStop and turned into view updates, dialogs, outside
 * intents and navigation. Links in the launching intent or a later one go to the deep-link parser.
 * In OnCreate the views are found before texts and handlers are set, and the view model is set up
 * before the link is parsed. TearDown and disposing the scope happen in OnDestroy.
 */
using System.Reactive.Disposables;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Autofac;
using Shared.Resources.Localization;
using Shared.Source.App.Base;
using Shared.Source.App.Login;
using Shared.Source.Platform.DeepLinks;
using Shared.Source.Util.Extensions;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Uri = Android.Net.Uri;

namespace AndroidApp.Source.App.Login
{
    /// <summary>
    /// The sign-in screen, started first. SingleTop lets a link that arrives while it is shown
    /// reach it through OnNewIntent.
    /// </summary>
    [Activity(MainLauncher = true, Theme = "@style/NavBarTheme", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class LoginActivity : AppCompatActivity
    {
        /// <summary>
        /// Opened in the constructor and disposed in OnDestroy; the view model resolved from it is
        /// released with it.
        /// </summary>
        private readonly ILifetimeScope _scope;
        /// <summary>
        /// Holds the subscriptions made in OnStart. Clear in OnStop disposes them but leaves the
        /// collection usable for the next OnStart.
        /// </summary>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        private LoginViewModel _viewModel;

        /// <summary>
        /// Found once in GetViews; the handlers, texts and subscriptions all dereference these
        /// fields.
        /// </summary>
        private AppCompatEditText _username;
        private AppCompatEditText _password;
        private SwitchCompat _rememberMe;
        private AppCompatButton _signInButton;
        private ProgressBar _loading;
        private AppCompatTextView _helpLink;
        private AppCompatTextView _signUpLink;

        public LoginActivity()
        {
            // The application's OnCreate has already built Container by the time an activity is
            // constructed, so it is not null here.
            _scope = EmployeeMobileApp.Container.BeginLifetimeScope();
        }

        /// <summary>
        /// The view model is resolved before the link is parsed, so it is already listening for
        /// the username the link carries.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _viewModel = _scope.Resolve<LoginViewModel>();
            SetContentView(Resource.Layout.activity_login);
            // This must run before SetTexts and SetUserActionHandlers, which dereference the view
            // fields it fills.
            GetViews();
            SetTexts();
            SetUserActionHandlers();
            _viewModel.SetUp();
            // Intent here is the launching intent; links that arrive later come through
            // OnNewIntent.
            ParseDeepLink(Intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Activity.Intent is not replaced by a new intent, so the new intent is parsed
            // directly.
            ParseDeepLink(intent);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Subscribing here pairs with Clear in OnStop, so views and dialogs are driven only
            // while the screen is started, and subscriptions come back after returning from
            // another screen.
            SubscribeToViewModel();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, not only the first.
            _viewModel.ViewDidShow();
        }

        protected override void OnStop()
        {
            // Clearing before base.OnStop drops every subscription, so no alert, intent or
            // navigation starts from a stopped screen.
            _disposable.Clear();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            // TearDown runs before the scope is disposed, while the view model's dependencies are
            // still live.
            _viewModel.TearDown();
            _scope.Dispose();
            base.OnDestroy();
        }

        private void GetViews()
        {
            _username = FindViewById<AppCompatEditText>(Resource.Id.login_username);
            _password = FindViewById<AppCompatEditText>(Resource.Id.login_password);
            _rememberMe = FindViewById<SwitchCompat>(Resource.Id.login_remember_me);
            _signInButton = FindViewById<AppCompatButton>(Resource.Id.login_sign_in_button);
            _loading = FindViewById<ProgressBar>(Resource.Id.login_loading);
            _helpLink = FindViewById<AppCompatTextView>(Resource.Id.login_help_link);
            _signUpLink = FindViewById<AppCompatTextView>(Resource.Id.login_sign_up_link);
        }

        private void SetTexts()
        {
            // Hints, labels and accessibility texts come from static strings on the view model
            // rather than from the layout.
            _username.Hint = LoginViewModel.UsernamePlaceholder;
            _password.Hint = LoginViewModel.PasswordPlaceholder;
            _rememberMe.Text = LoginViewModel.RememberMeTitle;
            _rememberMe.ContentDescription = LoginViewModel.RememberMeToggleAccessibilityString;
            _signInButton.ContentDescription = LoginViewModel.SubmitButtonAccessibilityString;
            _helpLink.Text = LoginViewModel.HelpLinkTitle;
            _helpLink.ContentDescription = LoginViewModel.LoginHelpButtonAccessibilityString;
            _signUpLink.Text = LoginViewModel.SignUpLinkTitle;
            _signUpLink.ContentDescription = LoginViewModel.SignUpButtonAccessibilityString;
        }

        /// <summary>
        /// The switch reports only the user's taps, not the value the view model sets on it.
        /// </summary>
        private void SetUserActionHandlers()
        {
            // TextChanged also fires when the UsernameValue subscription sets the text, so the
            // view model receives its own value back.
            _username.TextChanged += (sender, e) => _viewModel.HandleUsernameChanged(_username.Text);
            _password.TextChanged += (sender, e) => _viewModel.HandlePasswordChanged(_password.Text);
            // For a switch, the click listener runs after the tap has already toggled it, so
            // Checked holds the new value.
            _rememberMe.SetOnClickListener(new ViewClickListener(() => _viewModel.HandleRememberMeChanged(_rememberMe.Checked)));
            // These are method groups bound to _viewModel, which OnCreate assigns before this
            // method runs.
            _signInButton.SetOnClickListener(new ViewClickListener(_viewModel.HandleLoginButtonPressed));
            _helpLink.SetOnClickListener(new ViewClickListener(_viewModel.HandleHelpPressed));
            _signUpLink.SetOnClickListener(new ViewClickListener(_viewModel.HandleSignUpPressed));
        }

        private void SubscribeToViewModel()
        {
            _viewModel.UsernameValue
                .ObserveOnCurrentThread()
                .SafeSubscribe(username => _username.Text = username)
                .AddToCompositeDisposable(_disposable);

            _viewModel.RememberMeValue
                .ObserveOnCurrentThread()
                .SafeSubscribe(rememberMe => _rememberMe.Checked = rememberMe)
                .AddToCompositeDisposable(_disposable);

            // Gone rather than Invisible, so a hidden spinner takes no layout space.
            _viewModel.IsLoading
                .ObserveOnCurrentThread()
                .SafeSubscribe(isLoading => _loading.Visibility = isLoading ? ViewStates.Visible : ViewStates.Gone)
                .AddToCompositeDisposable(_disposable);

            // The error carries its own alert data, which may be a LoginAlertViewData with cancel
            // and dismiss actions.
            _viewModel.LoginError
                .ObserveOnCurrentThread()
                .SafeSubscribe(ShowAlert)
                .AddToCompositeDisposable(_disposable);

            // The emitted value is ignored. A fixed title, message and OK button are shown, and
            // because no PrimaryButtonAction is set, the tap only closes the dialog.
            _viewModel.DashboardError
                .ObserveOnCurrentThread()
                .SafeSubscribe(_ => ShowAlert(new AlertViewData
                {
                    Title = LocalizedStrings.Full_Screen_Error_Title,
                    Message = LocalizedStrings.Error_Processing_Request_Message,
                    PrimaryButtonText = LocalizedStrings.OK
                }))
                .AddToCompositeDisposable(_disposable);

            _viewModel.LoginHelpPrompt
                .ObserveOnCurrentThread()
                .SafeSubscribe(_ => ShowLoginHelpPrompt())
                .AddToCompositeDisposable(_disposable);

            // The System URI is turned into an Android Uri through its string form and opened with
            // ACTION_VIEW, so the system picks an outside app to show it rather than a view in
            // this screen.
            _viewModel.OpenInWebView
                .ObserveOnCurrentThread()
                .SafeSubscribe(uri => StartActivity(new Intent(Intent.ActionView, Uri.Parse(uri.ToString()))))
                .AddToCompositeDisposable(_disposable);

            _viewModel.EnableBiometricsPrompt
                .ObserveOnCurrentThread()
                .SafeSubscribe(_ => ShowEnableBiometricsPrompt())
                .AddToCompositeDisposable(_disposable);

            _viewModel.StartUpdate
                .ObserveOnCurrentThread()
                .SafeSubscribe(_ => StartActivity(new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + Xamarin.Essentials.AppInfo.PackageName))))
                .AddToCompositeDisposable(_disposable);

            _viewModel.NavEvent
                .ObserveOnCurrentThread()
                .SafeSubscribe(HandleNavEvent)
                .AddToCompositeDisposable(_disposable);
        }

        /// <summary>
        /// Only the Dashboard has a screen here: the tab host opens on it and sign-in closes, so
        /// back does not return to the filled-in form.
        /// </summary>
        private void HandleNavEvent(LoginViewModel.NavigationDestination destination)
        {
            // Any other destination is ignored here.
            if (destination != LoginViewModel.NavigationDestination.Dashboard) return;

            BaseNavBarActivity.Navigate(this, NavigationDestinations.Dashboard);
            Finish();
        }

        private void ParseDeepLink(Intent intent)
        {
            // A null intent, or one with no data such as a plain launcher start, gives null, and
            // nothing is parsed.
            var link = intent?.Data?.ToString();
            if (link == null) return;

            // The parser is registered as one instance for the app, so every call gets the same
            // object.
            _scope.Resolve<IDeepLinkParser>().ParseUrl(link);
        }

        /// <summary>
        /// A login alert adds its cancel button and runs its dismiss action however it closes.
        /// </summary>
        private void ShowAlert(AlertViewData data)
        {
            // The positive button is always added; when its action is null, a tap only closes the
            // dialog.
            var builder = new AlertDialog.Builder(this)
                .SetMessage(data.Message)
                .SetPositiveButton(data.PrimaryButtonText, (sender, e) => data.PrimaryButtonAction?.Invoke());
            // A null or empty title leaves the dialog without one.
            if (!string.IsNullOrEmpty(data.Title))
            {
                builder.SetTitle(data.Title);
            }

            // Plain AlertViewData gives null here, which skips both the cancel button and the
            // dismiss hook.
            var loginData = data as LoginAlertViewData;
            if (loginData?.CancelButtonText != null)
            {
                builder.SetNegativeButton(loginData.CancelButtonText, (sender, e) => loginData.CancelButtonAction?.Invoke());
            }

            var dialog = builder.Create();
            // DismissEvent also fires after a button closes the dialog, so DismissAction runs
            // after that button's action too.
            if (loginData?.DismissAction != null)
            {
                dialog.DismissEvent += (sender, e) => loginData.DismissAction();
            }

            dialog.Show();
        }

        private void ShowLoginHelpPrompt()
        {
            // Each of the three buttons calls the view model. Closing by back or an outside tap
            // calls none of them, because cancelling does not trigger the negative button.
            new AlertDialog.Builder(this)
                .SetTitle(LoginViewModel.HelpModalTitle)
                .SetMessage(LoginViewModel.HelpModalMessage)
                .SetPositiveButton(LoginViewModel.HelpModalForgotUsername, (sender, e) => _viewModel.HandleLoginHelpPromptForgotUsernamePressed())
                .SetNeutralButton(LoginViewModel.HelpModalForgotPassword, (sender, e) => _viewModel.HandleLoginHelpPromptForgotPasswordPressed())
                .SetNegativeButton(LoginViewModel.CancelButtonTitle, (sender, e) => _viewModel.HandleLoginHelpPromptCancelPressed())
                .Show();
        }

        /// <summary>
        /// Sign-in waits on the answer, so the prompt cannot be dismissed without one.
        /// </summary>
        private void ShowEnableBiometricsPrompt()
        {
            new AlertDialog.Builder(this)
                .SetTitle(LoginViewModel.AndroidBiometricsEnrollmentTitle)
                .SetMessage(LoginViewModel.AndroidBiometricsEnrollmentMessage)
                .SetCancelable(false)
                .SetPositiveButton(LoginViewModel.YesButtonTitle, (sender, e) => _viewModel.OnEnableBiometricsYesPressed())
                .SetNegativeButton(LoginViewModel.NoButtonTitle, (sender, e) => _viewModel.OnEnableBiometricsNoPressed())
                .Show();
        }
    }
}
