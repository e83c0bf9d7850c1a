/*
 * Builds an intent for a PlainActivity screen carrying the given id under AssetClassIdKey.
 */
using Android.App;
using Android.Content;

namespace AndroidApp.Source.App.AssetAllocation
{
    [Activity]
    public class ModelMakeupListActivity : PlainActivity
    {
        private const string AssetClassIdKey = "AssetClassIdKey";

        public static Intent GetIntent(string assetClassId)
        {
            var intent = new Intent(Application.Context, typeof(ModelMakeupListActivity));
            intent.PutExtra(AssetClassIdKey, assetClassId);
            return intent;
        }
    }
}
