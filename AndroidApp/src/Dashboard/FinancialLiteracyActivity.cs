/*
 * A slide-up screen showing the financial literacy HTML as styled text under an untitled toolbar.
 */
using Android.App;
using Shared.Resources.Localization;

namespace AndroidApp.Source.App.Dashboard
{
    [Activity]
    public class FinancialLiteracyActivity : PlainActivity
    {
        protected override string HtmlText => HtmlStrings.Financial_Literacy_Html;
    }
}
