using System;
using System.Reactive.Disposables;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Autofac;
using Shared.Source.Analytics;
using Shared.Source.Api.Veldania;
using Shared.Source.App.Base;
using Shared.Source.Util.Extensions;

namespace AndroidApp.Source.App
{
    /// <summary>
    /// A tab host screen with only a toolbar and its title; its tab buttons navigate as every
    /// screen's do.
    /// </summary>
    public class PlainFragment : BaseNavBarFragment
    {
        private readonly TabNavigationViewModel _navigation = new TabNavigationViewModel(
            EmployeeMobileApp.Container.Resolve<IAnalyticsController>(),
            EmployeeMobileApp.Container.Resolve<IVeldaniaRepository>());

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

        public override void OnDashboardNavButtonPressed()
        {
            _navigation.HandleDashboardButtonPressed();
        }

        public override void OnInvestmentsNavButtonPressed()
        {
            _navigation.HandleInvestmentsButtonPressed();
        }

        public override void OnPlanningNavButtonPressed()
        {
            _navigation.HandlePlanningButtonPressed();
        }

        public override void SubscribeToNavEvent(CompositeDisposable disposable, Action<NavigationViewModel.NavigationEventData> nav)
        {
            _navigation.NavEvent
                .ObserveOnCurrentThread()
                .SafeSubscribe(nav)
                .AddToCompositeDisposable(disposable);
        }

        /// <summary>
        /// The tab buttons of a screen without a view model of its own; the planning tab opens the
        /// retirement outlook once the selected plan offers it.
        /// </summary>
        private class TabNavigationViewModel : NavigationViewModel
        {
            public TabNavigationViewModel(IAnalyticsController analytics, IVeldaniaRepository repository) : base(analytics)
            {
                CheckRetirementOutlookAvailable(repository);
            }
        }
    }
}
