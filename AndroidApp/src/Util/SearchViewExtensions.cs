/*
 * Exposes three SearchView events as Rx observables, and Select drops the sender so that each
 * stream carries only the event's payload.
 */
using System;
using System.Reactive.Linq;
using Android.Views;
using SearchView = Android.Widget.SearchView;

namespace AndroidApp.Source.Util
{
    /// <summary>
    /// The search view's events as observables; each subscription adds its own handler and removes it on dispose.
    /// </summary>
    public static class SearchViewExtensions
    {
        /// <summary>
        /// Emits the whole new query text on every change, not just the part that changed.
        /// </summary>
        public static IObservable<string> GetQueryTextChangedObservable(this SearchView searchView)
        {
            return Observable.FromEventPattern<SearchView.QueryTextChangeEventArgs>(
                    h => searchView.QueryTextChange += h,
                    h => searchView.QueryTextChange -= h)
                .Select(e => e.EventArgs.NewText);
        }

        /// <summary>
        /// Fires when the query text field gains focus and when it loses focus; HasFocus on the
        /// args tells which.
        /// </summary>
        public static IObservable<View.FocusChangeEventArgs> GetFocusChangedObservable(this SearchView searchView)
        {
            return Observable.FromEventPattern<View.FocusChangeEventArgs>(
                    h => searchView.QueryTextFocusChange += h,
                    h => searchView.QueryTextFocusChange -= h)
                .Select(e => e.EventArgs);
        }

        /// <summary>
        /// The args carry the submitted query text and a Handled flag.
        /// </summary>
        public static IObservable<SearchView.QueryTextSubmitEventArgs> GetQueryTextSubmittedObservable(this SearchView searchView)
        {
            return Observable.FromEventPattern<SearchView.QueryTextSubmitEventArgs>(
                    h => searchView.QueryTextSubmit += h,
                    h => searchView.QueryTextSubmit -= h)
                .Select(e => e.EventArgs);
        }
    }
}
