/*
 * Base class for fragments shown inside BaseNavBarActivity, whose virtual no-op hooks the activity
 * binds to the tab buttons and to its navigation subscription; subclasses override the ones they
 * need. Back presses reach DismissAction through OnBackPressed. Pause and resume toggle
 * accessibility so only the resumed fragment is exposed, and helpers handle toolbar branding, text
 * views and the soft keyboard.
 */
using System;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using AndroidApp.Source.Util;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using Shared.Source.App.Base;
using Shared.Source.Util;
using Shared.Source.Util.Extensions;
using Color = Android.Graphics.Color;
using PorterDuff = Android.Graphics.PorterDuff;

namespace AndroidApp.Source.App
{
    public class BaseNavBarFragment : Fragment
    {
        /// <summary>
        /// Set by subclasses; if it stays null, a back press does nothing, because the activity
        /// never calls the default back handling.
        /// </summary>
        protected Action DismissAction;

        public virtual void OnDashboardNavButtonPressed()
        {
        }

        public virtual void OnInvestmentsNavButtonPressed()
        {
        }

        public virtual void OnPlanningNavButtonPressed()
        {
        }

        /// <summary>
        /// Subclasses add their subscriptions to the given disposable, which the activity disposes
        /// when another fragment becomes current; nav is the activity's NavigateTo.
        /// </summary>
        public virtual void SubscribeToNavEvent(System.Reactive.Disposables.CompositeDisposable disposable, Action<NavigationViewModel.NavigationEventData> nav)
        {
        }

        public override void OnPause()
        {
            base.OnPause();
            // Hides this fragment's views from accessibility while a fragment stacked above it is
            // shown.
            View.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
        }

        public override void OnResume()
        {
            base.OnResume();
            View.ImportantForAccessibility = ImportantForAccessibility.Yes;
            // Re-exposes the views and moves accessibility focus to this fragment's root.
            View.PerformAccessibilityAction(Android.Views.Accessibility.Action.AccessibilityFocus, null);
        }

        /// <summary>
        /// Returns null when detached or when the brand is not a BrandingHelper.Brand; otherwise
        /// colors the status bar with the dark shade, the toolbar with the main color, and the
        /// title and navigation icon with the text color.
        /// </summary>
        protected virtual BrandingHelper.Brand SetBranding(Toolbar toolBar, IBrand iBrand)
        {
            var activity = Activity;
            if (activity == null) return null;

            if (!(iBrand is BrandingHelper.Brand brand)) return null;

            var statusBarColor = new Color(activity.GetColor(brand.ColorResourceDark));
            var toolbarColor = new Color(activity.GetColor(brand.ColorResource));
            var textColor = activity.GetColor(brand.TextColor);
            activity.Window?.SetStatusBarColor(statusBarColor);
            toolBar.SetBackgroundColor(toolbarColor);
            toolBar.SetTitleTextColor(textColor);
            toolBar.NavigationIcon?.SetColorFilter(new Color(textColor), PorterDuff.Mode.SrcAtop);

            return brand;
        }

        public void OnBackPressed() => DismissAction?.Invoke();

        protected void SetTextViewText(int id, string text)
        {
            // Searches the whole activity layout, not only this fragment's view; a missing id
            // leaves the text unchanged.
            var textView = Activity.FindViewById<AppCompatTextView>(id);
            if (textView == null) return;
            textView.Text = text;
        }

        protected void SetTextViewText(int id, SpannableString text)
        {
            var textView = Activity.FindViewById<AppCompatTextView>(id);
            textView?.SetText(text, global::Android.Widget.TextView.BufferType.Spannable);
        }

        public void HideKeyboard(View view)
        {
            var inputMethodManager = (InputMethodManager)Activity.GetSystemService(global::Android.Content.Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
        }
    }
}
