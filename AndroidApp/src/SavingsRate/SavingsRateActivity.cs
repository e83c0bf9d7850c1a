/*
 * A plain slide-up screen meant to be started through GetIntent. GetIntent stores the deferral tax
 * type in the intent extras under TaxTypeKey as its integer value, so a reader must cast it back
 * to DeferralTaxType.
 */
using Android.App;
using Android.Content;
using Shared.Source.GraphQL.AppModels;

namespace AndroidApp.Source.App.SavingsRate
{
    [Activity]
    public class SavingsRateActivity : PlainActivity
    {
        private const string TaxTypeKey = "TaxTypeKey";

        public static Intent GetIntent(Context context, SavingsRateModel.DeferralTaxType taxType)
        {
            var intent = new Intent(context, typeof(SavingsRateActivity));
            intent.PutExtra(TaxTypeKey, (int)taxType);
            return intent;
        }
    }
}
