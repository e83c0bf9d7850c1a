using Android.App;
using Android.Content;
using Android.Text;
using AndroidX.AppCompat.App;
using Shared.Resources.Localization;

namespace AndroidApp.Source.Util
{
    public static class ActivityExtensions
    {
        /// <summary>
        /// Opens the activity above the current one, rising from the bottom.
        /// </summary>
        public static void NavToSlideUpActivity<TActivity>(this Activity activity) where TActivity : Activity
        {
            activity.NavToSlideUpActivity(new Intent(activity, typeof(TActivity)));
        }

        public static void NavToSlideUpActivity(this Activity activity, Intent intent)
        {
            activity.StartActivity(intent);
            activity.OverridePendingTransition(Resource.Animation.transition_vertical_slide_bottom_to_top_fade, 0);
        }

        /// <summary>
        /// Shows the HTML as text in a dialog with one OK button.
        /// </summary>
        public static void ShowPopoverDialog(this Activity activity, string html)
        {
            new AlertDialog.Builder(activity)
                .SetMessage(Html.FromHtml(html ?? ""))
                .SetPositiveButton(LocalizedStrings.OK, null)
                .Show();
        }
    }
}
