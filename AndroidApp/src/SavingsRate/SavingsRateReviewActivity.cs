/*
 * A PlainActivity with no overrides, showing only an untitled toolbar with a close button.
 */
using Android.App;

namespace AndroidApp.Source.App.SavingsRate
{
    [Activity]
    public class SavingsRateReviewActivity : PlainActivity
    {
    }
}
