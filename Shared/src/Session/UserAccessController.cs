using System;
using System.Net;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Shared.Source.Api.Auth;
using Shared.Source.Api.Support;
using Shared.Source.Api.Veldania;
using Shared.Source.Config;
using Shared.Source.Platform;

namespace Shared.Source.Session
{
	/// <summary>
	/// Signs in against the sign-in service of the settings and keeps the tokens it hands out in the
	/// secure store.
	/// </summary>
	public class UserAccessController : IUserAccessController
	{
		public const string AccessTokenSecureStoreKey = "AccessTokenSecureStoreKey";
		private const string RefreshTokenSecureStoreKey = "RefreshTokenSecureStoreKey";
		private const string UsernameSecureStoreKey = "UsernameSecureStoreKey";
		private const string ShouldRememberUserNameKey = "ShouldRememberUserNameKey";
		private const string SignInUrlKey = "SignInUrl";
		private const string MaintenanceWindowCode = "MaintenanceWindow";

		private readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly BehaviorSubject<LogoutReason?> _loggedOut = new BehaviorSubject<LogoutReason?>(null);
		private readonly IAppConfiguration _config;
		private readonly ISecureStore _secureStore;
		private readonly ISettingsStore _settings;

		public UserAccessController(IAppConfiguration config, ISecureStore secureStore, ISettingsStore settings)
		{
			_config = config;
			_secureStore = secureStore;
			_settings = settings;
		}

		/// <summary>
		/// The last logout's reason, also to a subscriber that comes later, until the next logout or
		/// ClearRefreshErrorEvent.
		/// </summary>
		public IObservable<LogoutReason> UserHasBeenLoggedOutEvent => _loggedOut.Where(it => it.HasValue).Select(it => it.Value);

		public bool ShouldRememberUserName
		{
			get => _settings.GetBool(ShouldRememberUserNameKey);
			set => _settings.SetBool(ShouldRememberUserNameKey, value);
		}

		public string UserName { get; private set; }

		/// <summary>
		/// Signs in; the username is kept in the secure store (where the login screen reads it) while
		/// remember-me is on, and dropped from it otherwise.
		/// </summary>
		public IObservable<Unit> Login(string username, string password)
		{
			return Observable.FromAsync(() => RequestTokens("/token", new { username, password }))
				.Do(_ =>
				{
					UserName = username;
					if (ShouldRememberUserName)
						_secureStore.SetString(UsernameSecureStoreKey, username);
					else
						_secureStore.RemoveString(UsernameSecureStoreKey);
				});
		}

		public void Logout(LogoutReason logoutReason = LogoutReason.Default)
		{
			UserName = null;
			_secureStore.RemoveString(AccessTokenSecureStoreKey);
			_secureStore.RemoveString(RefreshTokenSecureStoreKey);
			_loggedOut.OnNext(logoutReason);
		}

		public IObservable<Unit> Refresh(string refreshToken)
		{
			return Observable.FromAsync(() => RequestTokens("/refresh", new { refreshToken }));
		}

		/// <summary>
		/// The session lives as long as its tokens; moving to the background does not end it.
		/// </summary>
		public void AppDidBackground()
		{
		}

		public void AppDidForeground()
		{
		}

		public void SetShouldRememberUsername(bool shouldRemember)
		{
			ShouldRememberUserName = shouldRemember;
		}

		public void ClearRefreshErrorEvent()
		{
			if (_loggedOut.Value == LogoutReason.RefreshError)
				_loggedOut.OnNext(null);
		}

		/// <summary>
		/// When the API refuses the access token, the tokens are refreshed once with the stored
		/// refresh token and the method runs again; a refused refresh logs out with RefreshError.
		/// </summary>
		public IObservable<T> ExecuteWithRefreshAndRetry<T>(Func<Task<T>> method)
		{
			return Observable.FromAsync(method)
				.Catch<T, AuthException>(e => !(e.ErrorType is AuthException.ExceptionType.NotAuthenticated)
					? Observable.Throw<T>(e)
					: Refresh(_secureStore.GetString(RefreshTokenSecureStoreKey))
						.Catch<Unit, AuthException>(refusal =>
						{
							Logout(LogoutReason.RefreshError);
							return Observable.Throw<Unit>(refusal);
						})
						.SelectMany(_ => Observable.FromAsync(method)));
		}

		private async Task<Unit> RequestTokens(string path, object body)
		{
			var (status, json) = await _httpClient.PostJsonAsync(_config[SignInUrlKey] + path, body);
			if (status != HttpStatusCode.OK)
				throw Refusal(json);
			var accessToken = json.Value<string>("accessToken");
			var refreshToken = json.Value<string>("refreshToken");
			if (accessToken == null || refreshToken == null)
				throw new NetworkException(NetworkException.ExceptionType.UnexpectedResponse, "no tokens in the answer");
			_secureStore.SetString(AccessTokenSecureStoreKey, accessToken);
			_secureStore.SetString(RefreshTokenSecureStoreKey, refreshToken);
			return Unit.Default;
		}

		/// <summary>
		/// The maintenance notice, the AuthException named by the error code, or an unexpected answer.
		/// </summary>
		private static Exception Refusal(JObject json)
		{
			var error = json.Value<string>("error");
			if (error == MaintenanceWindowCode)
				return new MaintenanceWindowException(json.Value<string>("messageEn"), json.Value<string>("messageEs"));
			return Enum.TryParse<AuthException.ExceptionType>(error, out var errorType)
				? new AuthException(errorType, json.Value<string>("message"))
				: (Exception)new NetworkException(NetworkException.ExceptionType.UnexpectedResponse, error ?? json.ToString());
		}
	}
}
