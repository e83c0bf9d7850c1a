using Android.OS;
using Android.Text;
using AndroidX.AppCompat.Widget;
using Shared.Resources.Localization;
using TextView = Android.Widget.TextView;

namespace AndroidApp.Source.App
{
    /// <summary>
    /// A slide-up screen with a close button in its toolbar, showing its HTML as text; a screen
    /// without HTML shows only the toolbar.
    /// </summary>
    public class PlainActivity : BaseSlideDownActivity
    {
        protected virtual string HtmlText => null;

        protected virtual string ToolbarTitle => null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_html);

            var toolbar = FindViewById<Toolbar>(Resource.Id.html_toolbar);
            toolbar.Title = ToolbarTitle;
            toolbar.SetNavigationIcon(Resource.Drawable.icon_close_x);
            toolbar.NavigationContentDescription = LocalizedStrings.Close;
            SetSupportActionBar(toolbar);

            if (HtmlText != null)
            {
                FindViewById<AppCompatTextView>(Resource.Id.html_text).SetText(Html.FromHtml(HtmlText), TextView.BufferType.Spannable);
            }
        }
    }
}
