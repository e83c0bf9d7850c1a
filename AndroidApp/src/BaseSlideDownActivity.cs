/*
 * Base for screens stacked above the tab host. Back presses and the toolbar's home item both go
 * through the private Dismiss step, so a subclass changes how the screen closes by setting
 * DismissAction. Subclasses can also tint the status bar and toolbar from a brand, and hide the
 * soft keyboard for a given view.
 */
using System;
using Android.Views;
using Android.Views.InputMethods;
using AndroidApp.Source.Util;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Shared.Source.Util;
using Color = Android.Graphics.Color;
using PorterDuff = Android.Graphics.PorterDuff;

namespace AndroidApp.Source.App
{
    /// <summary>
    /// A screen opened above the tab host. Back and the toolbar's home button run DismissAction;
    /// without one the screen closes.
    /// </summary>
    public class BaseSlideDownActivity : AppCompatActivity
    {
        /// <summary>
        /// While this is set, the screen does not finish on back or home unless the action itself
        /// calls Finish.
        /// </summary>
        protected Action DismissAction;

        public override void OnBackPressed()
        {
            Dismiss();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only Home is consumed here, and returning true ends its handling; every other item
            // goes to the base handling.
            if (item.ItemId != Android.Resource.Id.Home) return base.OnOptionsItemSelected(item);

            Dismiss();
            return true;
        }

        /// <summary>
        /// Changes nothing when the brand is not a BrandingHelper.Brand.
        /// </summary>
        protected void SetBranding(Toolbar toolbar, IBrand iBrand)
        {
            if (!(iBrand is BrandingHelper.Brand brand)) return;

            // The brand holds colour resource ids. GetColor resolves each id to a packed ARGB int,
            // which Color wraps for the status bar, toolbar and icon.
            var textColor = GetColor(brand.TextColor);
            Window?.SetStatusBarColor(new Color(GetColor(brand.ColorResourceDark)));
            toolbar.SetBackgroundColor(new Color(GetColor(brand.ColorResource)));
            toolbar.SetTitleTextColor(textColor);
            // SrcAtop paints the text colour over the icon's own pixels, so its shape is kept. The
            // call is null-conditional because the toolbar may have no navigation icon.
            toolbar.NavigationIcon?.SetColorFilter(new Color(textColor), PorterDuff.Mode.SrcAtop);
        }

        public void HideKeyboard(View view)
        {
            var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
            // The view's window token picks the window whose keyboard is hidden; no flags are
            // passed.
            inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
        }

        private void Dismiss()
        {
            // Returning right after the action keeps Finish from also running.
            if (DismissAction != null)
            {
                DismissAction();
                return;
            }

            Finish();
        }
    }
}
