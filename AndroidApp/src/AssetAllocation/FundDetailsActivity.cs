/*
 * Drives the fund details screen from a FundDetailsViewModel resolved from this activity's own
 * Autofac lifetime scope. OnCreate sets the view model up with the id from the intent, then finds
 * the toolbar, header and list views. OnStart subscribes to the view model's streams and OnStop
 * disposes those subscriptions, so updates reach the views only between the two. Header streams
 * fill the ticker, name, ownership and category views; DataUpdated and Error swap the adapter's
 * source; the remaining streams open links, popovers or other screens. OnDestroy tears the view
 * model down and then disposes the scope.
 */
using System.Reactive.Disposables;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidApp.Source.App.AssetAllocation.FundDetails;
using AndroidApp.Source.App.Investments;
using AndroidApp.Source.Util;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Autofac;
using Shared.Resources.Localization;
using Shared.Source.App.AssetAllocation;
using Shared.Source.App.AssetAllocation.FundDetails;
using Shared.Source.App.Base;
using Shared.Source.Util.Extensions;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Uri = Android.Net.Uri;

namespace AndroidApp.Source.App.AssetAllocation
{
    /// <summary>
    /// One investment's details: the header with its ticker, name, ownership and categories, then
    /// the detail rows. The investment's id comes as the intent extra of GetIntent.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FundDetailsActivity : BaseSlideDownActivity
    {
        /// <summary>
        /// This is the extra key shared by GetIntent and OnCreate, so both always read and write
        /// the same string.
        /// </summary>
        private const string InvestmentIdKey = "InvestmentIdKey";

        FundDetailsViewModel _viewModel;
        Toolbar _toolbar;
        View _header;
        AppCompatTextView _ticker;
        AppCompatTextView _name;
        View _ownedLabel;
        View _ownershipRow;
        View _balanceTitle;
        AppCompatTextView _priceTitle;
        AppCompatTextView _ownershipValue;
        AppCompatTextView _ownershipPercent;
        AppCompatTextView _ownershipDate;
        View _categoryColor;
        AppCompatTextView _topCategory;
        AppCompatTextView _subCategory;
        RecyclerView _detailsList;
        FundDetailsListAdapter _adapter;
        ProgressBar _loadingSpinner;
        View _loadingBackground;
        /// <summary>
        /// A child scope, begun in the constructor and disposed in OnDestroy. The view model is
        /// resolved from it, so objects resolved there for this screen go with the screen.
        /// </summary>
        readonly ILifetimeScope _scope;
        /// <summary>
        /// Holds every subscription made in SubscribeToViewModel. Clear disposes them and leaves
        /// the container usable for the next OnStart.
        /// </summary>
        readonly CompositeDisposable _disposable = new CompositeDisposable();

        public static Intent GetIntent(string investmentId)
        {
            var intent = new Intent(Application.Context, typeof(FundDetailsActivity));
            intent.PutExtra(InvestmentIdKey, investmentId);
            return intent;
        }

        public FundDetailsActivity()
        {
            // The scope exists from construction onward, so it is ready when OnCreate resolves the
            // view model.
            _scope = EmployeeMobileApp.Container.BeginLifetimeScope();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            _viewModel = _scope.Resolve<FundDetailsViewModel>();
            // A missing intent or extra passes a null FundId.
            _viewModel.SetUp(new FundDetailsViewModel.SetupData { FundId = Intent?.GetStringExtra(InvestmentIdKey) });
            SetContentView(Resource.Layout.activity_fund_details);

            SetUpToolBar();
            SetUpHeader();
            SetUpDetailsList();
            // Closing through the toolbar or back goes to the view model, which answers with a
            // navigation event.
            DismissAction = _viewModel.HandleDismissAction;
            // base.OnCreate is called last, after the view model, the views and DismissAction are
            // in place.
            base.OnCreate(savedInstanceState);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Subscriptions are made on every start, so a screen that returns after OnStop
            // subscribes again.
            SubscribeToViewModel();
        }

        protected override void OnResume()
        {
            // This runs on every resume, not only the first.
            _viewModel.ViewDidShow();
            base.OnResume();
        }

        protected override void OnStop()
        {
            // Once cleared, events the view model raises while the screen is stopped no longer
            // reach the views.
            _disposable.Clear();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            // TearDown runs before the scope that produced the view model is disposed.
            _viewModel.TearDown();
            _scope.Dispose();
            base.OnDestroy();
        }

        void SetUpToolBar()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.fund_details_toolbar);
            _toolbar.SetNavigationIcon(Resource.Drawable.icon_close_x);
            _toolbar.NavigationContentDescription = FundDetailsViewModel.CloseButtonAccessibilityString;
            SetSupportActionBar(_toolbar);
        }

        void SetUpHeader()
        {
            _header = FindViewById(Resource.Id.fund_details_header);
            _ticker = FindViewById<AppCompatTextView>(Resource.Id.fund_details_ticker);
            _name = FindViewById<AppCompatTextView>(Resource.Id.fund_details_name);
            _ownedLabel = FindViewById(Resource.Id.fund_details_owned_label);
            _ownershipRow = FindViewById(Resource.Id.fund_details_ownership_row);
            _balanceTitle = FindViewById(Resource.Id.fund_details_balance_title);
            _priceTitle = FindViewById<AppCompatTextView>(Resource.Id.fund_details_price_title);
            _ownershipValue = FindViewById<AppCompatTextView>(Resource.Id.fund_details_ownership_value);
            _ownershipPercent = FindViewById<AppCompatTextView>(Resource.Id.fund_details_ownership_percent);
            _ownershipDate = FindViewById<AppCompatTextView>(Resource.Id.fund_details_ownership_date);
            _categoryColor = FindViewById(Resource.Id.fund_details_category_color);
            _topCategory = FindViewById<AppCompatTextView>(Resource.Id.fund_details_top_category);
            _subCategory = FindViewById<AppCompatTextView>(Resource.Id.fund_details_sub_category);

            // The price title text is set only here. ShowOwnership only switches its visibility.
            _priceTitle.Text = LocalizedStrings.FundDetails_Price;
        }

        void SetUpDetailsList()
        {
            _detailsList = FindViewById<RecyclerView>(Resource.Id.fund_details_list);
            _adapter = new FundDetailsListAdapter();
            // The adapter starts with no source, so the list stays empty until DataUpdated or
            // Error calls SetItems.
            _detailsList.SetAdapter(_adapter);
            _loadingSpinner = FindViewById<ProgressBar>(Resource.Id.fund_details_loading_spinner);
            _loadingBackground = FindViewById(Resource.Id.fund_details_loading_background);
        }

        void SubscribeToViewModel()
        {
            // Each subscription below is added to _disposable, so OnStop ends all of them
            // together.
            _viewModel.PartnerBrand
                .ObserveOnCurrentThread()
                .SafeSubscribe(brand => SetBranding(_toolbar, brand))
                .AddToCompositeDisposable(_disposable);

            _viewModel.Ticker
                .ObserveOnCurrentThread()
                .SafeSubscribe(ticker => _ticker.Text = ticker)
                .AddToCompositeDisposable(_disposable);

            _viewModel.FundNameData
                .ObserveOnCurrentThread()
                .SafeSubscribe(fundName =>
                {
                    _name.Text = fundName.Name;
                    // Only FundOwnershipType.Owned shows the owned label; any other value hides
                    // it.
                    _ownedLabel.Visibility = fundName.OwnershipType == FundName.FundOwnershipType.Owned ? ViewStates.Visible : ViewStates.Gone;
                })
                .AddToCompositeDisposable(_disposable);

            _viewModel.OwnershipData
                .ObserveOnCurrentThread()
                .SafeSubscribe(ShowOwnership)
                .AddToCompositeDisposable(_disposable);

            _viewModel.CategoriesData
                .ObserveOnCurrentThread()
                .SafeSubscribe(ShowCategories)
                .AddToCompositeDisposable(_disposable);

            // The event's value is ignored. The adapter rereads _viewModel.Details on every event.
            _viewModel.DataUpdated
                .ObserveOnCurrentThread()
                .SafeSubscribe(_ => _adapter.SetItems(_viewModel.Details))
                .AddToCompositeDisposable(_disposable);

            _viewModel.Loading
                .ObserveOnCurrentThread()
                .SafeSubscribe(show =>
                {
                    // One flag drives both the spinner and its backdrop, so they always show and
                    // hide together.
                    var visibility = show ? ViewStates.Visible : ViewStates.Gone;
                    _loadingSpinner.Visibility = visibility;
                    _loadingBackground.Visibility = visibility;
                })
                .AddToCompositeDisposable(_disposable);

            // The error state swaps the list for the view model's single error row; a later
            // successful load sets the details again through DataUpdated.
            _viewModel.Error
                .ObserveOnCurrentThread()
                .SafeSubscribe(error =>
                {
                    // Only NetworkError changes the screen; any other state returns at once. The
                    // header stays hidden until ShowOwnership makes it visible again.
                    if (error != FundDetailsViewModel.ErrorState.NetworkError) return;
                    _header.Visibility = ViewStates.Gone;
                    _adapter.SetItems(_viewModel.ErrorListSource);
                })
                .AddToCompositeDisposable(_disposable);

            _viewModel.NavigateToUrl
                .ObserveOnCurrentThread()
                .SafeSubscribe(uri => StartActivity(new Intent(Intent.ActionView, Uri.Parse(uri.ToString()))))
                .AddToCompositeDisposable(_disposable);

            _viewModel.ShowMorningStarPopover
                .ObserveOnCurrentThread()
                .SafeSubscribe(html => this.ShowPopoverDialog(html))
                .AddToCompositeDisposable(_disposable);

            _viewModel.ShowExpenseRatioPopover
                .ObserveOnCurrentThread()
                .SafeSubscribe(html => this.ShowPopoverDialog(html))
                .AddToCompositeDisposable(_disposable);

            _viewModel.ShowMutualDisclaimerHtmlView
                .ObserveOnCurrentThread()
                .SafeSubscribe(html => this.ShowPopoverDialog(html))
                .AddToCompositeDisposable(_disposable);

            _viewModel.NavEvent
                .ObserveOnCurrentThread()
                .SafeSubscribe(HandleNavEvent)
                .AddToCompositeDisposable(_disposable);
        }

        /// <summary>
        /// A held fund shows its balance with its share of the portfolio, any other fund its price.
        /// </summary>
        void ShowOwnership(OwnershipRow ownership)
        {
            // Any ownership update makes the header visible, which undoes the hide done on a
            // network error.
            _header.Visibility = ViewStates.Visible;
            _ownershipRow.Visibility = ownership.ShowOwnershipRow ? ViewStates.Visible : ViewStates.Gone;
            // A non-null Balance means the fund is held. Then the screen shows the balance title,
            // the balance, the portfolio percent and the balance date. With a null Balance it
            // shows the price title, the price and the price date instead, and hides the percent.
            var held = ownership.Balance != null;
            _balanceTitle.Visibility = held ? ViewStates.Visible : ViewStates.Gone;
            _priceTitle.Visibility = held ? ViewStates.Gone : ViewStates.Visible;
            _ownershipValue.Text = held ? ownership.Balance : ownership.Price;
            _ownershipPercent.Text = ownership.PercentPortfolio;
            _ownershipPercent.Visibility = held ? ViewStates.Visible : ViewStates.Gone;
            _ownershipDate.Text = held ? ownership.BalanceDate : ownership.PriceDate;
        }

        void ShowCategories(CategoriesRow categories)
        {
            _topCategory.Text = categories.TopCategoryName;
            _subCategory.Text = categories.SubCategoryName;
            // This uses the same two-step colour mapping as the model chart key, with the activity
            // as context.
            var colorId = RingChartAdapter.MapEnumToColorId(categories.Color);
            _categoryColor.SetBackgroundColor(RingChartAdapter.MapColorIdToColor(colorId, this));
        }

        void HandleNavEvent(NavigationViewModel.NavigationEventData navEvent)
        {
            switch (navEvent.Destination)
            {
                case NavigationDestinations.ModelMakeupList:
                    // If Extra is not a string, this returns without navigating.
                    if (!(navEvent.Extra is string fundId)) { return; }
                    this.NavToSlideUpActivity(ModelMakeupListActivity.GetIntent(fundId));
                    break;
                case NavigationDestinations.AssetAllocation:
                    // This destination only finishes this activity; no new screen is started.
                    Finish();
                    break;
            }
        }
    }
}
