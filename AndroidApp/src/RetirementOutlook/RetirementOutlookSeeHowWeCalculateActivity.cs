/*
 * A slide-up screen showing the retirement outlook calculation HTML from the shared localized
 * strings as styled text.
 */
using Android.App;
using Shared.Resources.Localization;

namespace AndroidApp.Source.App.RetirementOutlook
{
    [Activity]
    public class RetirementOutlookSeeHowWeCalculateActivity : PlainActivity
    {
        protected override string HtmlText => HtmlStrings.Retirement_Outlook_How_We_Calculate_Html;
    }
}
