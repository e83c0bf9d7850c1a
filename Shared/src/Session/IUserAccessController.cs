/*
 * A session contract: Login and Refresh answer with observables of Unit, Logout takes a
 * LogoutReason that defaults to Default, and UserHasBeenLoggedOutEvent streams LogoutReason
 * values. ExecuteWithRefreshAndRetry takes a Func that returns a Task rather than a Task itself,
 * so the call can be started more than once.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;

namespace Shared.Source.Session
{
    public interface IUserAccessController
    {
        IObservable<LogoutReason> UserHasBeenLoggedOutEvent { get; }

        IObservable<Unit> Login(string username, string password);
        void Logout(LogoutReason logoutReason = LogoutReason.Default);

        IObservable<Unit> Refresh(string refreshToken);
        void AppDidBackground();
        void AppDidForeground();

        bool ShouldRememberUserName { get; set; }
        string UserName { get; }
        void SetShouldRememberUsername(bool shouldRemember);
        void ClearRefreshErrorEvent();

        IObservable<T> ExecuteWithRefreshAndRetry<T>(Func<Task<T>> method);
    }
}
