/*
 * A slide-up screen showing the terms and conditions HTML as styled text under an untitled
 * toolbar.
 */
using Android.App;
using Shared.Resources.Localization;

namespace AndroidApp.Source.App.Dashboard
{
    [Activity]
    public class TermsAndConditionsActivity : PlainActivity
    {
        protected override string HtmlText => HtmlStrings.Terms_And_Conditions_Html;
    }
}
