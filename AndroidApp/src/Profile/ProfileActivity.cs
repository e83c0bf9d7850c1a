/*
 * Inherits PlainActivity unchanged, so it shows only an untitled toolbar with a close button.
 */
using Android.App;

namespace AndroidApp.Source.App.Profile
{
    [Activity]
    public class ProfileActivity : PlainActivity
    {
    }
}
