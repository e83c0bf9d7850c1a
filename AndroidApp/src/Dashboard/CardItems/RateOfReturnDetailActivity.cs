/*
 * Shows the rate-of-return HTML from the shared localized strings as styled text, under a toolbar
 * with a close button.
 */
using Android.App;
using Shared.Resources.Localization;

namespace AndroidApp.Source.App.Dashboard.CardItems
{
    [Activity]
    public class RateOfReturnDetailActivity : PlainActivity
    {
        protected override string HtmlText => HtmlStrings.Rate_Of_Return_Html;
    }
}
