/*
 * Builds the Investments tab from one view model resolved in its own lifetime scope. It uses the
 * first CurrentInvestmentsViewModel among the view model's tabs for the list and the see all funds
 * button. OnCreateView must run before OnStart, because the start subscriptions write to the
 * toolbar and adapter it creates. Subscriptions made in OnStart live in one CompositeDisposable
 * that OnStop clears, so each start opens a fresh set. The bottom navigation buttons and
 * navigation events are forwarded to the view model, and navigation events are tied to the
 * caller's disposable instead.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using Android.OS;
using Android.Views;
using AndroidApp.Source.App.AssetAllocation.CurrentInvestmentsList;
using AndroidApp.Source.Util;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Autofac;
using Google.Android.Material.Button;
using Shared.Resources.Localization;
using Shared.Source.App.AssetAllocation;
using Shared.Source.App.Base;
using Shared.Source.Util.Extensions;

namespace AndroidApp.Source.App.AssetAllocation
{
    /// <summary>
    /// The Investments tab: the current investments of the selected plan. The view model is made
    /// with the fragment, because the tab host binds the handlers before the fragment is created;
    /// back and the toolbar's close go to the dashboard.
    /// </summary>
    public class AssetAllocationFragment : BaseNavBarFragment
    {
        private readonly ILifetimeScope _scope;
        private readonly AssetAllocationViewModel _viewModel;
        private readonly CurrentInvestmentsViewModel _currentInvestments;
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        private Toolbar _toolbar;
        private CurrentInvestmentsListAdapter _adapter;

        public AssetAllocationFragment()
        {
            _scope = EmployeeMobileApp.Container.BeginLifetimeScope();
            _viewModel = _scope.Resolve<AssetAllocationViewModel>();
            // First throws InvalidOperationException when no tab view model is a
            // CurrentInvestmentsViewModel.
            _currentInvestments = _viewModel.TabViewModels.OfType<CurrentInvestmentsViewModel>().First();
            DismissAction = _viewModel.HandleCloseButtonPressed;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_asset_allocation, container, false);

            _toolbar = view.FindViewById<Toolbar>(Resource.Id.asset_allocation_toolbar);
            _toolbar.Title = AssetAllocationViewModel.ToolbarTitle;
            _toolbar.SetNavigationIcon(Resource.Drawable.icon_close_x);
            _toolbar.NavigationContentDescription = AssetAllocationViewModel.CloseButtonAccessibilityString;

            // The adapter starts with no rows; they appear once DataUpdated fires and SetItems
            // receives ListData.
            _adapter = new CurrentInvestmentsListAdapter(_currentInvestments);
            view.FindViewById<RecyclerView>(Resource.Id.current_investments_list).SetAdapter(_adapter);

            var seeAllFundsButton = view.FindViewById<MaterialButton>(Resource.Id.see_all_funds_button);
            seeAllFundsButton.Text = LocalizedStrings.AssetAllocation_SeeAllFunds_Button;
            // The flag is a static member of the view model type; Gone takes the button out of the
            // layout rather than leaving a gap.
            seeAllFundsButton.Visibility = CurrentInvestmentsViewModel.ShouldDisplaySeeAllFundsButton ? ViewStates.Visible : ViewStates.Gone;
            seeAllFundsButton.SetOnClickListener(new ViewClickListener(_currentInvestments.HandleSeeAllFundsPressed));

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            _viewModel.PartnerBrand
                .ObserveOnCurrentThread()
                .SafeSubscribe(brand => SetBranding(_toolbar, brand))
                .AddToCompositeDisposable(_disposable);

            _currentInvestments.DataUpdated
                .ObserveOnCurrentThread()
                .SafeSubscribe(_ => _adapter.SetItems(_currentInvestments.ListData))
                .AddToCompositeDisposable(_disposable);

            // Activity is null when the fragment is detached, so a popover that arrives then is
            // dropped.
            _currentInvestments.ShowPopover
                .ObserveOnCurrentThread()
                .SafeSubscribe(html => Activity?.ShowPopoverDialog(html))
                .AddToCompositeDisposable(_disposable);
        }

        /// <summary>
        /// The toolbar becomes the tab host's action bar, so its close reaches the host's up
        /// handling and DismissAction.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            BaseNavBarActivity.SetButtonLabels(Activity);
            (Activity as AppCompatActivity)?.SetSupportActionBar(_toolbar);
            // Runs on every resume, so both view models hear about each return to the tab, not
            // only the first showing.
            _viewModel.ViewDidShow();
            _currentInvestments.ViewDidShow();
        }

        public override void OnStop()
        {
            // Clear disposes the subscriptions but keeps the container usable, which lets the next
            // OnStart add to it again; after Dispose, anything added would be disposed at once.
            _disposable.Clear();
            base.OnStop();
        }

        public override void OnDashboardNavButtonPressed()
        {
            _viewModel.HandleDashboardButtonPressed();
        }

        public override void OnInvestmentsNavButtonPressed()
        {
            _viewModel.HandleInvestmentsButtonPressed();
        }

        public override void OnPlanningNavButtonPressed()
        {
            _viewModel.HandlePlanningButtonPressed();
        }

        /// <summary>
        /// Added to the caller's disposable, not _disposable, so this subscription ends when the
        /// caller clears it rather than in OnStop.
        /// </summary>
        public override void SubscribeToNavEvent(CompositeDisposable disposable, Action<NavigationViewModel.NavigationEventData> nav)
        {
            _viewModel.NavEvent
                .ObserveOnCurrentThread()
                .SafeSubscribe(nav)
                .AddToCompositeDisposable(disposable);
        }
    }
}
