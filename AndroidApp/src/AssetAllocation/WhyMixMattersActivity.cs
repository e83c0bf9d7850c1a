/*
 * Shows a fixed HTML text from the shared localized strings through the PlainActivity base.
 */
using Android.App;
using Shared.Resources.Localization;

namespace AndroidApp.Source.App.AssetAllocation
{
    [Activity]
    public class WhyMixMattersActivity : PlainActivity
    {
        protected override string HtmlText => HtmlStrings.AssetAllocation_WhyMixMatters_Html;
    }
}
