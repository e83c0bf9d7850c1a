using Android.App;

namespace AndroidApp.Source.App.AssetAllocation
{
    /// <summary>
    /// Shows the HTML and title given as the intent extras "HtmlTextKey" and "Title".
    /// </summary>
    [Activity]
    public class FundDisclaimerActivity : PlainActivity
    {
        protected override string HtmlText => Intent?.GetStringExtra("HtmlTextKey");

        protected override string ToolbarTitle => Intent?.GetStringExtra("Title");
    }
}
