using Android.App;
using Android.Content;

namespace AndroidApp.Source.App.AssetAllocation
{
    [Activity]
    public class FundDetailsActivity : PlainActivity
    {
        private const string InvestmentIdKey = "InvestmentIdKey";

        public static Intent GetIntent(string investmentId)
        {
            var intent = new Intent(Application.Context, typeof(FundDetailsActivity));
            intent.PutExtra(InvestmentIdKey, investmentId);
            return intent;
        }
    }
}
