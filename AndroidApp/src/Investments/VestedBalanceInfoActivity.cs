/*
 * A slide-up screen showing the vested balance definitions HTML as styled text under an untitled
 * toolbar.
 */
using Android.App;
using Shared.Resources.Localization;

namespace AndroidApp.Source.App.Investments
{
    [Activity]
    public class VestedBalanceInfoActivity : PlainActivity
    {
        protected override string HtmlText => HtmlStrings.Vested_Balance_Definitions_Html;
    }
}
