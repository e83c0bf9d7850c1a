using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;

namespace AndroidApp.Source.App
{
    /// <summary>
    /// A tab host screen with only a toolbar and its title.
    /// </summary>
    public class PlainFragment : BaseNavBarFragment
    {
        protected virtual string ToolbarTitle => null;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_plain, container, false);
            view.FindViewById<Toolbar>(Resource.Id.plain_toolbar).Title = ToolbarTitle;
            return view;
        }

        /// <summary>
        /// The tab host's labels are set whenever one of its screens shows.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            BaseNavBarActivity.SetButtonLabels(Activity);
        }
    }
}
