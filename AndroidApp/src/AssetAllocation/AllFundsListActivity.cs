/*
 * Shows the fund list with a throttled text search, a bottom-sheet filter for asset categories and
 * star ratings, and removable chip buttons for the active filters. Views and the filter sheet are
 * built once in OnCreate, and the search bar streams live from then until OnDestroy. View model
 * streams are subscribed in OnStart and disposed in OnStop. The view model comes from an Autofac
 * lifetime scope opened in the constructor and disposed in OnDestroy. Sheet controls hold only
 * pending choices: Apply pushes them into FilterViewModel, and each opening reloads the controls
 * from it. Navigation, popovers, loading, counts and list or empty state reach the screen as view
 * model events, which this class turns into view changes or activity launches.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using AndroidApp.Source.App.AssetAllocation.AllFundsList;
using AndroidApp.Source.CustomViews;
using AndroidApp.Source.App.Investments;
using AndroidApp.Source.Util;
using AndroidApp.Source.Util.Listeners;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Widget;
using Autofac;
using Google.Android.Material.BottomSheet;
using Java.Lang;
using Shared;
using Shared.Resources.Localization;
using Shared.Source.App.Base;
using Shared.Source.App.AssetAllocation;
using Shared.Source.App.AssetAllocation.AllFundsList.Filter;
using Shared.Source.App.AssetAllocation.AllFundsList.Filter.Chips;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.Util;
using Shared.Source.Util.Extensions;
using Xamarin.Essentials;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.Widget;
using Android.Widget;
using Android.Graphics.Drawables;
using Google.Android.Material.Button;
using Disposable = System.Reactive.Disposables.Disposable;
using SearchView = Android.Widget.SearchView;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using AssetTopCategory = Shared.Source.GraphQL.AppModels.AllInvestmentsModel.AssetTopCategory;

namespace AndroidApp.Source.App.AssetAllocation
{
    /// <summary>
    /// Locks the screen to portrait, so turning the device does not tear down and rebuild the
    /// activity, its dialog or its subscriptions.
    /// </summary>
    [Activity(Theme = "@style/AssetAllocation.AllFunds.Theme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AllFundsListActivity : BaseSlideDownActivity
    {
        /// <summary>
        /// Resolved from _scope in OnCreate. Every subscription, adapter and click handler below
        /// goes through it or its FilterViewModel, so none of them may run before OnCreate has
        /// assigned it.
        /// </summary>
        AllFundsListViewModel _viewModel;

        /// <summary>
        /// Chip buttons on the main layout, one per filter kind. UpdateFilterChipsCollection shows
        /// or hides them from the chip list. Tapping one resets that filter and hides the chip
        /// straight away.
        /// </summary>
        AppCompatRadioButton categoryFilterButton;
        AppCompatRadioButton morningStarFilterButton;
        AppCompatRadioButton unratedFilterButton;

        /// <summary>
        /// Bottom sheet that hosts dialogView. It is created once in OnCreate and shown again on
        /// each ShowFilterBottomSheet call, so its controls stay the same view objects between
        /// openings.
        /// </summary>
        BottomSheetDialog dialog;

        /// <summary>
        /// Rating radio buttons in the sheet. SelectMorningStarRating sets all five on every call,
        /// so after it runs with any of the five selection values exactly one of them is checked.
        /// </summary>
        AppCompatRadioButton fiveStarRating;
        AppCompatRadioButton fourStarRating;
        AppCompatRadioButton threeStarRating;
        AppCompatRadioButton twoStarRating;
        AppCompatRadioButton anyStarRating;
        /// <summary>
        /// Include-unrated switch. It is loaded when the sheet opens and read only when the sheet
        /// is applied.
        /// </summary>
        SwitchCompat unratedFundsToggle;

        /// <summary>
        /// One switch per AssetTopCategory handled here. Each is loaded from FilterViewModel on
        /// every opening and read back only by SubmitFilterSelections.
        /// </summary>
        SwitchCompat balancedCategoryToggle;
        SwitchCompat stockCategoryToggle;
        SwitchCompat bondCategoryToggle;
        SwitchCompat capitalPreservationCategoryToggle;
        SwitchCompat otherCategoryToggle;
        /// <summary>
        /// Scrolled back to its top each time the sheet is shown, so a reopened sheet starts at the
        /// first section.
        /// </summary>
        NestedScrollView filterScrollview;
        /// <summary>
        /// Inflated with a null parent because it is handed to the dialog, not attached to the
        /// activity's own view tree.
        /// </summary>
        View dialogView;

        public AllFundsListActivity()
        {
            // Opens a child scope on the app-wide container. Objects resolved from it, the view
            // model among them, are released when OnDestroy disposes the scope, so their lifetime
            // matches this activity.
            _scope = EmployeeMobileApp.Container.BeginLifetimeScope();
        }

        /// <summary>
        /// The order here matters. The view model must exist before the adapter and handlers use
        /// it. SetContentView must run before any activity-level FindViewById. Sheet controls are
        /// looked up through dialogView, not the activity.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            _viewModel = _scope.Resolve<AllFundsListViewModel>();
            SetContentView(Resource.Layout.all_funds_list);

            // The filter sheet has its own layout, separate from the activity layout, so all its
            // controls are found through dialogView.
            dialogView = LayoutInflater.Inflate(Resource.Layout.filter_modal_bottom_sheet, null);
            // On a null inflation result OnCreate returns here. The dialog, search bar, toolbar
            // and list are then left unset, and base.OnCreate is not reached.
            if (dialogView == null)
            {
                return;
            }

            dialog = new BottomSheetDialog(this);
            SetupFilterNavBar(dialogView);
            filterScrollview = dialogView.FindViewById<NestedScrollView>(Resource.Id.filterScrollview);
            SetupFundCategorySection(dialogView);
            SetupMorningStarCategorySection(dialogView);
            // The search view is found in the activity layout, so this depends on SetContentView
            // above. Its subscriptions are made only here, not in OnStart, which is why
            // _searchDisposable has a longer lifetime than the others.
            SetupSearchBar();

            SetUpToolBar();
            SetUpItemsList();
            // The sheet content is attached only after all its controls are wired. The dialog
            // itself stays hidden until ShowFilterBottomSheet calls Show.
            dialog.SetContentView(dialogView);
            // OnOptionsItemSelected invokes DismissAction for the Home item, so the toolbar's
            // close X goes to the view model's dismiss handler.
            DismissAction = _viewModel.HandleDismissAction;
            base.OnCreate(savedInstanceState);
        }

        Toolbar _toolbar;
        ObservableTouchRecyclerView _itemsList;
        InvestmentsListAdapter _adapter;
        ConstraintLayout emptyViewGroup;
        SearchView filterSearchBar;
        MaterialButton applyAgainButton;
        AppCompatTextView emptyTitle;
        AppCompatTextView emptyBody;
        ProgressBar _loadingSpinner;
        View _loadingBackground;
        AppCompatTextView investmentCountLabel;
        /// <summary>
        /// Pending rating chosen in the sheet but not yet applied. It starts at AnyRating and is
        /// replaced by SelectMorningStarRating on each rating tap and each sheet opening. Only
        /// SubmitFilterSelections passes it to the view model.
        /// </summary>
        MorningStarFilterSelection currentMorningStarSelection = MorningStarFilterSelection.AnyRating;
        readonly ILifetimeScope _scope;
        /// <summary>
        /// Holds the view model subscriptions made in OnStart and is cleared in OnStop. Clear
        /// disposes the contents but leaves the composite usable, so the next OnStart can add to it
        /// again.
        /// </summary>
        readonly CompositeDisposable _disposable = new CompositeDisposable();
        /// <summary>
        /// Holds the two popover subscriptions. It is filled in SubscribeToViewModel and cleared in
        /// OnStop, the same lifetime as _disposable.
        /// </summary>
        readonly CompositeDisposable _filterDisposable = new CompositeDisposable();
        /// <summary>
        /// Holds the search bar subscriptions made once in OnCreate. They are cleared only in
        /// OnDestroy because OnStart does not recreate them. Clearing them in OnStop would leave
        /// search without a handler after the activity comes back from the background.
        /// </summary>
        readonly CompositeDisposable _searchDisposable = new CompositeDisposable();

        protected override void OnResume()
        {
            // Runs on every resume, including the return from fund details or the disclaimer
            // screen, so the view model hears each time the screen becomes visible again.
            _viewModel.ViewDidShow();
            base.OnResume();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Subscriptions are made after base.OnStart and removed in OnStop. View model events
            // therefore reach the views only while the activity is started.
            SubscribeToViewModel();
            SetUserActionHandlers();
        }

        protected override void OnStop()
        {
            // Handlers and subscriptions are removed before base.OnStop, the reverse of the order
            // used in OnStart.
            ClearUserActionHandlers();
            _disposable.Clear();
            _filterDisposable.Clear();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            // The search subscriptions are disposed before the scope. Disposing a Throttle
            // subscription drops any query still waiting, so no late search reaches a view model
            // whose scope is gone.
            _searchDisposable.Clear();
            _scope.Dispose();
            base.OnDestroy();
        }

        void SetUpToolBar()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            // The title and the close button's accessibility text come from shared view model
            // strings. The X icon becomes the toolbar's navigation button.
            _toolbar.Title = NavigationViewModel.InvestmentsLabel;
            _toolbar.SetNavigationIcon(Resource.Drawable.icon_close_x);
            _toolbar.NavigationContentDescription = AssetAllocationViewModel.CloseButtonAccessibilityString;
            // Registering the toolbar as the action bar makes its navigation icon arrive as
            // android.R.id.home in OnOptionsItemSelected. It also lets OnCreateOptionsMenu place
            // the filter item on it.
            SetSupportActionBar(_toolbar);
        }

        void SetUpItemsList()
        {
            _itemsList = FindViewById<ObservableTouchRecyclerView>(Resource.Id.funds_list_recycler);
            // The adapter receives the view model itself. Its rows are supplied later by SetItems
            // whenever DataUpdated fires.
            _adapter = new InvestmentsListAdapter(_viewModel);

            investmentCountLabel = FindViewById<AppCompatTextView>(Resource.Id.funds_list_count);
            categoryFilterButton = FindViewById<AppCompatRadioButton>(Resource.Id.assetCategoryFilterButton);
            morningStarFilterButton = FindViewById<AppCompatRadioButton>(Resource.Id.morningStarFilterButton);
            unratedFilterButton = FindViewById<AppCompatRadioButton>(Resource.Id.unratedFilterButton);

            // Each chip's listener resets only its own filter kind and hides only its own button.
            categoryFilterButton.SetOnClickListener(new ViewClickListener(CategoryFilterButtonOnClick));
            morningStarFilterButton.SetOnClickListener(new ViewClickListener(MorningStarFilterButtonOnClick));
            unratedFilterButton.SetOnClickListener(new ViewClickListener(UnratedFilterButtonOnClick));

            // Both steps of touch handling, the intercept decision and the touch itself, are
            // passed to the adapter before the adapter is attached.
            _itemsList?.SetOnInterceptTouchEvent(_adapter.HandleInterceptTouchEvent);
            _itemsList?.SetOnTouchEvent(_adapter.HandleTouchEvent);
            _itemsList?.SetAdapter(_adapter);

            emptyViewGroup = FindViewById<ConstraintLayout>(Resource.Id.emptyViewGroup);
            applyAgainButton = FindViewById<MaterialButton>(Resource.Id.ApplyAgainButton);
            emptyTitle = FindViewById<AppCompatTextView>(Resource.Id.EmptyResultsTitle);
            emptyBody = FindViewById<AppCompatTextView>(Resource.Id.EmptyResultsMsg);
            _loadingSpinner = FindViewById<ProgressBar>(Resource.Id.LoadingSpinner);
            _loadingBackground = FindViewById(Resource.Id.LoadingBackground);

            // The empty view's button clears the search, restores the default filters and reopens
            // the sheet; see FilterAgain.
            applyAgainButton.SetOnClickListener(new ViewClickListener(FilterAgain));
            applyAgainButton.Text = AllFundsListViewModel.FilterAgainButtonText;
            // These texts are set once here. Nothing else in this class changes them, whichever
            // list state later shows the empty view.
            emptyTitle.Text = AllFundsListViewModel.ErrorTitle;
            emptyBody.Text = AllFundsListViewModel.ErrorBody;

            // Adding headers to the items list
            var topCategoryHeaderDecoration = new StickyHeaderItemDecoration(_itemsList, _adapter.GetTopCategoryStickyHeader());
            _itemsList.AddItemDecoration(topCategoryHeaderDecoration);
        }

        private void SetupSearchBar()
        {
            // Lives in the activity layout above the list, not in the filter sheet.
            filterSearchBar = FindViewById<SearchView>(Resource.Id.filtrSearchBar);
            filterSearchBar.SetQueryHint("Enter investment name");

            // Every keystroke first turns the loading overlay on, then Throttle waits until the
            // text has been still for one second and passes on only the latest query. Typing
            // "bond" quickly gives one filter call for "bond" instead of four. Throttle emits on a
            // timer thread, so the query is observed back on the UI thread, which also turns the
            // loading flag on, and OnSearchBarQueryTextChanged runs there.
            filterSearchBar.GetQueryTextChangedObservable()
                .Do(_ => ToggleLoadingIndicator(true))
                .Throttle(TimeSpan.FromSeconds(1))
                .ObserveOnCurrentThread()
                .Subscribe(OnSearchBarQueryTextChanged)
                .AddToCompositeDisposable(_searchDisposable);

            // Losing focus hides the soft keyboard. Gaining focus only writes a log line.
            filterSearchBar.GetFocusChangedObservable()
                .Subscribe(eventArgs =>
                {
                    LocalLogger.Log("AllFundsListActivity", "_searchView.GetFocusChangedObservable()", "Focus changed", $"Has Focus ? {eventArgs.HasFocus}");

                    if (!eventArgs.HasFocus)
                    {
                        HideKeyboard(filterSearchBar);
                    }
                })
                .AddToCompositeDisposable(_searchDisposable);

            // Submitting only logs and hides the keyboard. Filtering is driven solely by the
            // text-changed stream above, not by submit.
            filterSearchBar.GetQueryTextSubmittedObservable()
                .Subscribe(eventArgs =>
                {
                    LocalLogger.Log("AllFundsListActivity", "_searchView.GetQueryTextSubmittedObservable()", "Text Submitted", $"Submitted with Query : {eventArgs.Query}");
                    HideKeyboard(filterSearchBar);
                })
                .AddToCompositeDisposable(_searchDisposable);
        }

        /// <summary>
        /// Calls reach the view model only when they would change IsLoading. Example: true while
        /// already loading fails both tests, so nothing is called. False while loading calls
        /// StopLoadingIndicator. False while idle does nothing.
        /// </summary>
        void ToggleLoadingIndicator(bool showLoadingIndicator)
        {
            if (showLoadingIndicator && !_viewModel.IsLoading)
            {
                _viewModel.StartLoadingIndicator();
                return;
            }

            if (!showLoadingIndicator && _viewModel.IsLoading)
            {
                _viewModel.StopLoadingIndicator();
            }
        }

        private void UnratedFilterButtonOnClick()
        {
            // The chip is hidden here at once rather than waiting for the next UpdateFilterChips
            // event. The reset call receives true.
            _viewModel.FilterViewModel.ResetMorningStarRatedOnlyFilter(true);
            unratedFilterButton.Visibility = ViewStates.Gone;
        }

        private void MorningStarFilterButtonOnClick()
        {
            // Same pattern as the unrated chip, applied to the rating filter.
            _viewModel.FilterViewModel.ResetMorningStarRadioFilter(true);
            morningStarFilterButton.Visibility = ViewStates.Gone;
        }

        private void CategoryFilterButtonOnClick()
        {
            _viewModel.FilterViewModel.ResetCategoryFilters(true);
            categoryFilterButton.Visibility = ViewStates.Gone;
        }

        void SubscribeToViewModel()
        {
            // Each brand value is applied to the toolbar through SetBranding. Like every stream
            // here it is observed through ObserveOnCurrentThread from OnStart, because each
            // handler touches views.
            _viewModel.PartnerBrand
                .ObserveOnCurrentThread()
                .SafeSubscribe(brand =>
                {
                    SetBranding(_toolbar, brand);
                })
                .AddToCompositeDisposable(_disposable);

            // DataUpdated carries no list. The adapter is reloaded from ListData as it stands when
            // the event is handled.
            _viewModel.DataUpdated
                .ObserveOnCurrentThread()
                .SafeSubscribe(_ =>
                {
                    _adapter.SetItems(_viewModel.ListData);
                })
                .AddToCompositeDisposable(_disposable);

            // The spinner and its dimming background are always shown or hidden together, from the
            // same boolean.
            _viewModel.Loading
                .ObserveOnCurrentThread()
                .SafeSubscribe(show =>
                {
                    ViewStates visibility = show ? ViewStates.Visible : ViewStates.Gone;
                    _loadingSpinner.Visibility = visibility;
                    _loadingBackground.Visibility = visibility;
                })
                .AddToCompositeDisposable(_disposable);

            // One chip list drives two steps in order: the fund list update first, then the
            // rebuild of the chip buttons.
            _viewModel.UpdateFilterChips
                .ObserveOnCurrentThread()
                .SafeSubscribe(filterChips =>
                {
                    UpdateFundList(filterChips);
                    UpdateFilterChipsCollection(filterChips);
                })
                .AddToCompositeDisposable(_disposable);

            // List state decides whether the list or the shared empty view is visible.
            _viewModel.ListState
                .ObserveOnCurrentThread()
                .SafeSubscribe(HandleListStateChange)
                .AddToCompositeDisposable(_disposable);

            _viewModel.NavEvent
                .ObserveOnCurrentThread()
                .SafeSubscribe(HandleNavEvent)
                .AddToCompositeDisposable(_disposable);

            // Popovers raised by the filter view model and by the list view model open the same
            // dialog with the HTML they carry. Both subscriptions go into _filterDisposable.
            _viewModel.FilterViewModel.ShowPopover
                .ObserveOnCurrentThread()
                .SafeSubscribe(html =>
                {
                    this.ShowPopoverDialog(html);
                })
                .AddToCompositeDisposable(_filterDisposable);

            _viewModel.ShowPopover
                .ObserveOnCurrentThread()
                .SafeSubscribe(html =>
                {
                    this.ShowPopoverDialog(html);
                })
                .AddToCompositeDisposable(_filterDisposable);

            // The count arrives as a ready-made label string and is shown unchanged.
            _viewModel.InvestmentsCount
                .ObserveOnCurrentThread()
                .SafeSubscribe(OnInvestmentCountUpdated)
                .AddToCompositeDisposable(_disposable);

            // Each disclaimer event opens FundDisclaimerActivity with the HTML it carries.
            _viewModel.ShowDisclaimerHtmlView
                .ObserveOnCurrentThread()
                .SafeSubscribe(NavigateToDisclaimerActivity)
                .AddToCompositeDisposable(_disposable);
        }

        private void OnInvestmentCountUpdated(string countLabel)
        {
            investmentCountLabel.Text = countLabel;
        }

        /// <summary>
        /// All three chips are hidden first, and only those whose type appears in the list are
        /// shown again, so a filter missing from the list loses its chip. If a type appears twice,
        /// the later chip's text and icon win. Each cast assumes the chip class that matches Type;
        /// a mismatch throws InvalidCastException.
        /// </summary>
        private void UpdateFilterChipsCollection(System.Collections.Generic.List<IFilterChip> filterChips)
        {
            categoryFilterButton.Visibility = ViewStates.Gone;
            morningStarFilterButton.Visibility = ViewStates.Gone;
            unratedFilterButton.Visibility = ViewStates.Gone;
            foreach (var filter in filterChips)
            {
                switch (filter.Type)
                {
                    case FilterChipType.Category:
                        var categoryFilterChip = (CategoryFilterChip)filter;

                        categoryFilterButton.Text = categoryFilterChip.FilterChipText;
                        // Each shown chip gets the close icon in the end (right) slot of its
                        // compound drawables and has Checked cleared.
                        categoryFilterButton.SetCompoundDrawablesWithIntrinsicBounds(null, null, GetDrawable(Resource.Drawable.close_button), null);
                        categoryFilterButton.Checked = false;
                        categoryFilterButton.Visibility = ViewStates.Visible;
                        break;

                    case FilterChipType.MorningStar:
                        var morningStarFilterChip = (MorningstarFilterChip)filter;

                        // The rating chip has three label forms. FiveStars shows only the
                        // five-star icon, with empty text. AnyRating gets no icon, because
                        // GetMorningStarDrawable returns null for it, plus the any-rating text.
                        // Other values get their star icon plus the and-up text; for example,
                        // ThreeStarsAndUp shows the three-star icon followed by
                        // MorningstarAndUpButtonText.
                        if (morningStarFilterChip.FilterSelection.Type == MorningStarFilterSelection.FiveStars)
                        {
                            morningStarFilterButton.SetCompoundDrawablesWithIntrinsicBounds(GetMorningStarDrawable(morningStarFilterChip.FilterSelection.Type), null, GetDrawable(Resource.Drawable.close_button), null);
                            morningStarFilterButton.Text = string.Empty;
                        }
                        else if (morningStarFilterChip.FilterSelection.Type == MorningStarFilterSelection.AnyRating)
                        {
                            morningStarFilterButton.SetCompoundDrawablesWithIntrinsicBounds(GetMorningStarDrawable(morningStarFilterChip.FilterSelection.Type), null, GetDrawable(Resource.Drawable.close_button), null);
                            morningStarFilterButton.Text = InvestmentListFilterViewModel.MorningstarAnyRatingButtonText;
                        }
                        else
                        {
                            morningStarFilterButton.SetCompoundDrawablesWithIntrinsicBounds(GetMorningStarDrawable(morningStarFilterChip.FilterSelection.Type), null, GetDrawable(Resource.Drawable.close_button), null);
                            morningStarFilterButton.Text = InvestmentListFilterViewModel.MorningstarAndUpButtonText;
                        }

                        morningStarFilterButton.Visibility = ViewStates.Visible;
                        morningStarFilterButton.Checked = false;
                        break;

                    case FilterChipType.Unrated:
                        // The unrated chip takes its text from the chip itself, as the category
                        // chip does. The rating chip uses fixed texts instead.
                        var unratedFilterChip = (RatedOnlyFilterChip)filter;

                        unratedFilterButton.Visibility = ViewStates.Visible;
                        unratedFilterButton.SetCompoundDrawablesWithIntrinsicBounds(null, null, GetDrawable(Resource.Drawable.close_button), null);
                        unratedFilterButton.Text = unratedFilterChip.FilterChipText;
                        unratedFilterButton.Checked = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a rating selection to its chip icon. AnyRating, and any value not listed, gives
        /// null, which leaves the start slot of the compound drawables empty.
        /// </summary>
        private Android.Graphics.Drawables.Drawable GetMorningStarDrawable(MorningStarFilterSelection morningStarFilter)
        {
            return morningStarFilter switch
            {
                MorningStarFilterSelection.FiveStars => GetDrawable(Resource.Drawable.icon_morningstar_chip_5star),
                MorningStarFilterSelection.FourStarsAndUp => GetDrawable(Resource.Drawable.icon_morningstar_chip_4star),
                MorningStarFilterSelection.ThreeStarsAndUp => GetDrawable(Resource.Drawable.icon_morningstar_chip_3star),
                MorningStarFilterSelection.TwoStarsAndUp => GetDrawable(Resource.Drawable.icon_morningstar_chip_2star),
                _ => null, //handle MorningStarFilterSelection.AnyRating
            };
        }

        private void UpdateFundList(System.Collections.Generic.List<IFilterChip> filterChips)
        {
        }

        void SetUserActionHandlers()
        {
        }

        void ClearUserActionHandlers()
        {
        }

        /// <summary>
        /// The filter menu item is inflated only when ShouldDisplayInvestmentsFilterButton is true.
        /// Returning true then shows the menu; otherwise the base class decides.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (_viewModel.ShouldDisplayInvestmentsFilterButton)
            {
                MenuInflater.Inflate(Resource.Menu.investment_filter, menu);
                return true;
            }

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's close X arrives as Home because the toolbar was set as the support
                // action bar.
                case global::Android.Resource.Id.Home:
                    DismissAction?.Invoke();
                    return true;

                // Opens the sheet with its controls freshly loaded from FilterViewModel.
                case Resource.Id.filterOptionsMenuItem:
                    ShowFilterBottomSheet();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// An InvestmentsDetail event that carries no string id is ignored. Any destination not listed
        /// falls back to AllFunds.
        /// </summary>
        void HandleNavEvent(NavigationViewModel.NavigationEventData navEvent)
        {
            switch (navEvent.Destination)
            {
                case NavigationDestinations.InvestmentsDetail:
                    // Only a string extra is accepted as the fund id. It is passed to
                    // FundDetailsActivity.GetIntent and opened with the slide-up transition.
                    if (!(navEvent.Extra is string fundId)) { return; }
                    this.NavToSlideUpActivity(FundDetailsActivity.GetIntent(fundId));
                    break;
                case NavigationDestinations.AppointmentsSecureMessaging:
                    BaseNavBarActivity.Navigate(this, NavigationDestinations.AppointmentsSecureMessaging);
                    break;
                case NavigationDestinations.AllFunds:
                default:
                    BaseNavBarActivity.Navigate(this, NavigationDestinations.AllFunds);
                    break;
            }
        }

        /// <summary>
        /// Empty and Error both show the same empty view. Its texts are set once to the error
        /// strings in SetUpItemsList.
        /// </summary>
        void HandleListStateChange(AllFundsListViewModel.ViewState viewState)
        {
            // A ViewState value not handled here leaves both views as they are.
            switch (viewState)
            {
                case AllFundsListViewModel.ViewState.Empty:
                    _itemsList.Visibility = ViewStates.Gone;
                    emptyViewGroup.Visibility = ViewStates.Visible;
                    break;
                case AllFundsListViewModel.ViewState.Error:
                    _itemsList.Visibility = ViewStates.Gone;
                    emptyViewGroup.Visibility = ViewStates.Visible;
                    break;
                case AllFundsListViewModel.ViewState.Default:
                    _itemsList.Visibility = ViewStates.Visible;
                    emptyViewGroup.Visibility = ViewStates.Gone;
                    break;
            }
        }

        /// <summary>
        /// Reached from the empty view's button. The search bar is cleared through
        /// BeginInvokeOnMainThread, so the clearing runs after this method returns, after the reset
        /// and after the sheet opens. If the bar held text, setting the empty query goes through
        /// the throttled text stream, which filters on an empty string about one second later.
        /// </summary>
        void FilterAgain()
        {
            //clear search bar
            ClearFilterSearchBar();
            // Reset to default filters
            _viewModel.FilterViewModel.HandleResetToDefaultFilters();
            // Show the filter bottom sheet
            ShowFilterBottomSheet();
        }

        /// <summary>
        /// Every opening reloads the switches and rating buttons from FilterViewModel. Choices left
        /// by Cancel or by dismissing the sheet are therefore replaced with the applied state.
        /// ViewDidShow is called before any of that state is read.
        /// </summary>
        void ShowFilterBottomSheet()
        {
            _viewModel.FilterViewModel.ViewDidShow();
            balancedCategoryToggle.Checked = _viewModel.FilterViewModel.GetCategoryFilterByType(AssetTopCategory.Balanced).FilterOn;
            stockCategoryToggle.Checked = _viewModel.FilterViewModel.GetCategoryFilterByType(AssetTopCategory.Stock).FilterOn;
            bondCategoryToggle.Checked = _viewModel.FilterViewModel.GetCategoryFilterByType(AssetTopCategory.Bond).FilterOn;
            capitalPreservationCategoryToggle.Checked = _viewModel.FilterViewModel.GetCategoryFilterByType(AssetTopCategory.Capitalpreservation).FilterOn;
            otherCategoryToggle.Checked = _viewModel.FilterViewModel.GetCategoryFilterByType(AssetTopCategory.Other).FilterOn;

            // Each switch's accessibility text is built by the list view model from the category's
            // long localized name.
            balancedCategoryToggle.ContentDescription = GetCategoryAccessibility(LocalizedStrings.AssetAllocation_TopCategory_Long_Balanced);
            stockCategoryToggle.ContentDescription = GetCategoryAccessibility(LocalizedStrings.AssetAllocation_TopCategory_Long_Stock);
            bondCategoryToggle.ContentDescription = GetCategoryAccessibility(LocalizedStrings.AssetAllocation_TopCategory_Long_Bond);
            capitalPreservationCategoryToggle.ContentDescription = GetCategoryAccessibility(LocalizedStrings.AssetAllocation_TopCategory_Long_CapPres);
            otherCategoryToggle.ContentDescription = GetCategoryAccessibility(LocalizedStrings.AssetAllocation_TopCategory_Long_Other);

            // Include-unrated and the rating both come from GetMorningStarFilter.
            // SelectMorningStarRating also resets currentMorningStarSelection to the applied
            // rating, so a pending choice from an earlier opening is discarded.
            unratedFundsToggle.Checked = _viewModel.FilterViewModel.GetMorningStarFilter().IncludeUnrated;

            SelectMorningStarRating(_viewModel.FilterViewModel.GetMorningStarFilter().Type);



            // A new handler is added to ShowEvent each time the sheet opens; it removes itself
            // when it runs, so the expand-and-scroll body runs once per show.
            EventHandler expandOnShow = null;
            expandOnShow = (sender, args) =>
            {
                dialog.ShowEvent -= expandOnShow;
                // expand bottom sheet
                var bottomSheet = dialog.FindViewById(Resource.Id.design_bottom_sheet);
                // Forces the sheet fully open and scrolls its content to the top, so each opening
                // starts at the first section whatever was scrolled before.
                BottomSheetBehavior.From(bottomSheet).State = BottomSheetBehavior.StateExpanded;
                filterScrollview.SmoothScrollTo(0, 0);
            };
            dialog.ShowEvent += expandOnShow;
            dialog.Show();
        }

        string GetCategoryAccessibility(string categoryButtonName)
        {
            return _viewModel.GetCategoryAccessibility(categoryButtonName);
        }

        /// <summary>
        /// Checks the one button that matches selection, clears the other four, then records the
        /// value as pending. Example: TwoStarsAndUp leaves only twoStarRating checked. Nothing
        /// reaches the view model until SubmitFilterSelections.
        /// </summary>
        void SelectMorningStarRating(MorningStarFilterSelection selection)
        {
            fiveStarRating.Checked = selection == MorningStarFilterSelection.FiveStars;
            fourStarRating.Checked = selection == MorningStarFilterSelection.FourStarsAndUp;
            threeStarRating.Checked = selection == MorningStarFilterSelection.ThreeStarsAndUp;
            twoStarRating.Checked = selection == MorningStarFilterSelection.TwoStarsAndUp;
            anyStarRating.Checked = selection == MorningStarFilterSelection.AnyRating;
            currentMorningStarSelection = selection;
        }

        /// <summary>
        /// Looks up the rating controls in the sheet and routes each rating button to a handler
        /// that only records a pending selection. The info button goes to the view model. Section
        /// texts and accessibility labels are set here.
        /// </summary>
        void SetupMorningStarCategorySection(View dialogView)
        {
            var morningStarHeading = dialogView.FindViewById<AppCompatTextView>(Resource.Id.morningStarSectionHeader);
            var morningStarInfoButton = dialogView.FindViewById<LinearLayout>(Resource.Id.morningStarButton);

            fiveStarRating = dialogView.FindViewById<AppCompatRadioButton>(Resource.Id.starRating5);
            fourStarRating = dialogView.FindViewById<AppCompatRadioButton>(Resource.Id.starRating4);
            threeStarRating = dialogView.FindViewById<AppCompatRadioButton>(Resource.Id.starRating3);
            twoStarRating = dialogView.FindViewById<AppCompatRadioButton>(Resource.Id.starRating2);
            anyStarRating = dialogView.FindViewById<AppCompatRadioButton>(Resource.Id.starRatingAny);

            fiveStarRating.SetOnClickListener(new ViewClickListener(FiveStarRatingOnClick));
            fourStarRating.SetOnClickListener(new ViewClickListener(FourStarRatingOnClick));
            threeStarRating.SetOnClickListener(new ViewClickListener(ThreeStarRatingOnClick));
            twoStarRating.SetOnClickListener(new ViewClickListener(TwoStarRatingOnClick));
            anyStarRating.SetOnClickListener(new ViewClickListener(AnyStarRatingOnClick));
            morningStarInfoButton.SetOnClickListener(new ViewClickListener(MorningStarInfoIconOnClick));

            fiveStarRating.ContentDescription = InvestmentListFilterViewModel.MorningStarFilter5Accessibility;
            fourStarRating.ContentDescription = InvestmentListFilterViewModel.MorningStarFilter4Accessibility;
            threeStarRating.ContentDescription = InvestmentListFilterViewModel.MorningStarFilter3Accessibility;
            twoStarRating.ContentDescription = InvestmentListFilterViewModel.MorningStarFilter2Accessibility;
            anyStarRating.ContentDescription = InvestmentListFilterViewModel.MorningStarFilterAnyAccessibility;

            var unratedFundsTitle = dialogView.FindViewById<AppCompatTextView>(Resource.Id.unratedFundsTitle);
            var unratedFundsDescription = dialogView.FindViewById<AppCompatTextView>(Resource.Id.unratedFundsDescription);
            unratedFundsToggle = dialogView.FindViewById<SwitchCompat>(Resource.Id.unratedFundsToggle);

            morningStarHeading.Text = InvestmentListFilterViewModel.MorningstarSectionHeaderText;
            // The heading is hidden from accessibility, and the info button carries the section's
            // spoken description.
            morningStarHeading.ImportantForAccessibility = ImportantForAccessibility.No;

            morningStarInfoButton.ContentDescription = InvestmentListFilterViewModel.MorningStarFilterSectionAccessibility;

            unratedFundsTitle.Text = InvestmentListFilterViewModel.UnratedFilterTitle;
            unratedFundsTitle.ContentDescription = InvestmentListFilterViewModel.UnratedFundsAccessibility;

            unratedFundsDescription.Text = InvestmentListFilterViewModel.UnratedFilterSubtext;
            unratedFundsDescription.ContentDescription = InvestmentListFilterViewModel.UnratedFundsDescriptionAccessibility;

            unratedFundsToggle.ContentDescription = InvestmentListFilterViewModel.UnratedFundsToggleAccessibility;
        }

        /// <summary>
        /// The info tap is forwarded with its button type, and the view model decides what follows.
        /// </summary>
        void MorningStarInfoIconOnClick() => _viewModel.FilterViewModel.HandleInfoButtonTap(InvestmentFilterInfoButtonType.MorningStar);

        /// <summary>
        /// All five rating handlers change only the checked buttons and
        /// currentMorningStarSelection.
        /// </summary>
        void AnyStarRatingOnClick()
        {
            SelectMorningStarRating(MorningStarFilterSelection.AnyRating);
        }

        void TwoStarRatingOnClick()
        {
            SelectMorningStarRating(MorningStarFilterSelection.TwoStarsAndUp);
        }

        void ThreeStarRatingOnClick()
        {
            SelectMorningStarRating(MorningStarFilterSelection.ThreeStarsAndUp);
        }

        void FourStarRatingOnClick()
        {
            SelectMorningStarRating(MorningStarFilterSelection.FourStarsAndUp);
        }

        void FiveStarRatingOnClick()
        {
            SelectMorningStarRating(MorningStarFilterSelection.FiveStars);
        }

        /// <summary>
        /// Binds the five category rows of the sheet: title text, info link and switch, plus
        /// accessibility labels. Switch states are not set here; ShowFilterBottomSheet sets them on
        /// each opening.
        /// </summary>
        void SetupFundCategorySection(View dialogView)
        {
            // Balanced Category Section
            var categorySectionHeader = dialogView.FindViewById<AppCompatTextView>(Resource.Id.fundCategorySectionHeader);

            var balancedCategory = dialogView.FindViewById<AppCompatTextView>(Resource.Id.balancedCategoryFilterTitle);
            var balancedInfoLink = dialogView.FindViewById<AppCompatTextView>(Resource.Id.balancedCategoryTitleClickableLink);
            balancedCategoryToggle = dialogView.FindViewById<SwitchCompat>(Resource.Id.balancedCategoryFilterToggle);

            // Stock Category Section
            var stockCategory = dialogView.FindViewById<AppCompatTextView>(Resource.Id.stockCategoryFilterTitle);
            var stockInfoLink = dialogView.FindViewById<AppCompatTextView>(Resource.Id.stockCategoryTitleClickableLink);
            stockCategoryToggle = dialogView.FindViewById<SwitchCompat>(Resource.Id.stockCategoryFilterToggle);

            // Bond Category Section
            var bondCategory = dialogView.FindViewById<AppCompatTextView>(Resource.Id.bondCategoryFilterTitle);
            var bondInfoLink = dialogView.FindViewById<AppCompatTextView>(Resource.Id.bondCategoryTitleClickableLink);
            bondCategoryToggle = dialogView.FindViewById<SwitchCompat>(Resource.Id.bondCategoryFilterToggle);

            // Capital Preservation Category Section
            var capitalPreservationCategory = dialogView.FindViewById<AppCompatTextView>(Resource.Id.capitalPreservationCategoryFilterTitle);
            var capitalPreservationInfoLink = dialogView.FindViewById<AppCompatTextView>(Resource.Id.capitalPreservationCategoryTitleClickableLink);
            capitalPreservationCategoryToggle = dialogView.FindViewById<SwitchCompat>(Resource.Id.capitalPreservationCategoryFilterToggle);

            // other Category Section
            var otherCategory = dialogView.FindViewById<AppCompatTextView>(Resource.Id.otherCategoryFilterTitle);
            var otherInfoLink = dialogView.FindViewById<AppCompatTextView>(Resource.Id.otherCategoryTitleClickableLink);
            otherCategoryToggle = dialogView.FindViewById<SwitchCompat>(Resource.Id.otherCategoryFilterToggle);

            //section header
            categorySectionHeader.Text = InvestmentListFilterViewModel.CategorySectionHeaderText;
            categorySectionHeader.ContentDescription = InvestmentListFilterViewModel.CategoryHeadingAccessibility;

            //balanced
            balancedCategory.Text = InvestmentListFilterViewModel.BalancedCategoryFilterTitle;

            balancedInfoLink.SetOnClickListener(new ViewClickListener(BalancedInfoButtonOnClick));

            balancedCategory.ContentDescription = InvestmentListFilterViewModel.BalancedCategoryAccessibilityLabel;
            balancedInfoLink.ContentDescription = InvestmentListFilterViewModel.BalancedDefinitionAccessibilityLabel;
            balancedInfoLink.Text = InvestmentListFilterViewModel.BalancedCategoryInfoLinkTitle;

            //stock
            stockCategory.Text = InvestmentListFilterViewModel.StockCategoryFilterTitle;

            stockInfoLink.SetOnClickListener(new ViewClickListener(StockInfoButtonOnClick));

            stockCategory.ContentDescription = InvestmentListFilterViewModel.StockCategoryAccessibilityLabel;
            stockInfoLink.ContentDescription = InvestmentListFilterViewModel.StockDefinitionAccessibilityLabel;
            stockInfoLink.Text = InvestmentListFilterViewModel.StockCategoryInfoLinkTitle;

            //bond
            bondCategory.Text = InvestmentListFilterViewModel.BondCategoryFilterTitle;

            bondInfoLink.SetOnClickListener(new ViewClickListener(BondInfoButtonOnClick));

            bondCategory.ContentDescription = InvestmentListFilterViewModel.BondCategoryAccessibilityLabel;
            bondInfoLink.ContentDescription = InvestmentListFilterViewModel.BondDefinitionAccessibilityLabel;
            bondInfoLink.Text = InvestmentListFilterViewModel.BondCategoryInfoLinkTitle;

            //cap pres
            capitalPreservationCategory.Text = InvestmentListFilterViewModel.CapitalPreservationCategoryFilterTitle;

            capitalPreservationInfoLink.SetOnClickListener(new ViewClickListener(CapitalInfoButtonOnClick));

            capitalPreservationCategory.ContentDescription = InvestmentListFilterViewModel.CapitalPreservationCategoryAccessibilityLabel;
            capitalPreservationInfoLink.ContentDescription = InvestmentListFilterViewModel.CapitalPreservationDefinitionAccessibilityLabel;
            capitalPreservationInfoLink.Text = InvestmentListFilterViewModel.CapitalPreservationCategoryInfoLinkTitle;

            //other
            otherCategory.Text = InvestmentListFilterViewModel.OtherCategoryFilterTitle;

            otherInfoLink.SetOnClickListener(new ViewClickListener(OtherInfoButtonOnClick));

            otherCategory.ContentDescription = InvestmentListFilterViewModel.OtherCategoryAccessibilityLabel;
            otherInfoLink.Text = InvestmentListFilterViewModel.OtherCategoryInfoLinkTitle;
            otherInfoLink.ContentDescription = InvestmentListFilterViewModel.OtherDefinitionAccessibilityLabel;
        }

        /// <summary>
        /// Each info link forwards a tap with its own category type to the same FilterViewModel
        /// method.
        /// </summary>
        private void BalancedInfoButtonOnClick() => _viewModel.FilterViewModel.HandleInfoButtonTap(InvestmentFilterInfoButtonType.Balanced);
        private void StockInfoButtonOnClick() => _viewModel.FilterViewModel.HandleInfoButtonTap(InvestmentFilterInfoButtonType.Stock);
        private void BondInfoButtonOnClick() => _viewModel.FilterViewModel.HandleInfoButtonTap(InvestmentFilterInfoButtonType.Bond);
        private void CapitalInfoButtonOnClick() => _viewModel.FilterViewModel.HandleInfoButtonTap(InvestmentFilterInfoButtonType.CapitalPreservation);
        private void OtherInfoButtonOnClick() => _viewModel.FilterViewModel.HandleInfoButtonTap(InvestmentFilterInfoButtonType.Other);

        /// <summary>
        /// Wires the sheet's controls: Cancel, the top Apply button and the footer Apply button.
        /// The two Apply buttons run the same steps through separate handlers.
        /// </summary>
        void SetupFilterNavBar(View dialogView)
        {
            var cancelButton = dialogView.FindViewById<MaterialButton>(Resource.Id.cancel_button);

            var applyButton = dialogView.FindViewById<MaterialButton>(Resource.Id.apply_button);
            applyButton.ContentDescription = InvestmentListFilterViewModel.ApplyButtonAccessibilityString;

            var applyButtonFooter = dialogView.FindViewById<MaterialButton>(Resource.Id.applyButtonFooter);
            applyButtonFooter.ContentDescription = InvestmentListFilterViewModel.ApplyButtonAccessibilityString;

            var screenTitle = dialogView.FindViewById<AppCompatTextView>(Resource.Id.filter_title);

            //bottom navigation
            cancelButton.Text = InvestmentListFilterViewModel.CancelButtonText;
            cancelButton.ContentDescription = InvestmentListFilterViewModel.CancelButtonAccessibilityString;
            cancelButton.SetOnClickListener(new ViewClickListener(CancelButtonViewOnClick));

            applyButton.Text = InvestmentListFilterViewModel.ApplyButtonText;
            applyButton.ContentDescription = InvestmentListFilterViewModel.ApplyButtonAccessibilityString;
            applyButton.SetOnClickListener(new ViewClickListener(ApplyButtonOnClick));

            screenTitle.Text = InvestmentListFilterViewModel.ScreenTitle;
            screenTitle.ContentDescription = InvestmentListFilterViewModel.ScreenAccessibility;

            applyButtonFooter.Text = InvestmentListFilterViewModel.ApplyButtonText;
            applyButtonFooter.ContentDescription = InvestmentListFilterViewModel.ApplyButtonAccessibilityString;
            applyButtonFooter.SetOnClickListener(new ViewClickListener(FooterApplyButtonOnClick));
        }

        /// <summary>
        /// Selections are submitted before the apply tap is handled, so the view model already
        /// holds the new category and rating choices when it applies them. The dialog is dismissed
        /// last.
        /// </summary>
        private void FooterApplyButtonOnClick()
        {
            SubmitFilterSelections();
            _viewModel.FilterViewModel.HandleApplyFilterButtonTap();
            dialog.Dismiss();
        }

        /// <summary>
        /// Same three steps, in the same order, as FooterApplyButtonOnClick.
        /// </summary>
        private void ApplyButtonOnClick()
        {
            SubmitFilterSelections();
            _viewModel.FilterViewModel.HandleApplyFilterButtonTap();
            dialog.Dismiss();
        }

        /// <summary>
        /// Nothing is submitted. The switches keep their unapplied positions only until
        /// ShowFilterBottomSheet reloads them at the next opening.
        /// </summary>
        private void CancelButtonViewOnClick()
        {
            _viewModel.FilterViewModel.HandleCancelFilterButtonTap();
            dialog.Dismiss();
        }

        /// <summary>
        /// Pushes every category switch, checked or not, so unchecked categories are sent as off
        /// too. Then it sends the pending rating together with the include-unrated switch in one
        /// call.
        /// </summary>
        void SubmitFilterSelections()
        {

            _viewModel.FilterViewModel.ApplyCategoryFilterSelection(AssetTopCategory.Balanced, balancedCategoryToggle.Checked);
            _viewModel.FilterViewModel.ApplyCategoryFilterSelection(AssetTopCategory.Stock, stockCategoryToggle.Checked);
            _viewModel.FilterViewModel.ApplyCategoryFilterSelection(AssetTopCategory.Bond, bondCategoryToggle.Checked);
            _viewModel.FilterViewModel.ApplyCategoryFilterSelection(AssetTopCategory.Capitalpreservation, capitalPreservationCategoryToggle.Checked);
            _viewModel.FilterViewModel.ApplyCategoryFilterSelection(AssetTopCategory.Other, otherCategoryToggle.Checked);

            _viewModel.FilterViewModel.HandleMorningStarFilterSelection(currentMorningStarSelection, unratedFundsToggle.Checked);
        }

        /// <summary>
        /// Normalises the query: lower-case, trimmed, with null turned into empty. Example: "  Bond
        /// Index " becomes "bond index". The loading indicator switched on by the stream's Do step
        /// is switched off only after the view model has handled the text.
        /// </summary>
        void OnSearchBarQueryTextChanged(string text)
        {
            var searchText = text?.ToLower()?.Trim() ?? string.Empty;

            LocalLogger.Log("AllFundsListActivity", "OnSearchBarQueryTextChanged", "OnSearchBarQueryTextChanged.StartFilter", $"(filter text = {searchText}) will notify viewmodel that data should be filtered by text input...");
            _viewModel.HandleFilterText(searchText);
            ToggleLoadingIndicator(false);
        }

        void ClearFilterSearchBar()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                filterSearchBar.SetQuery(string.Empty, submit: true);
            });
        }

        /// <summary>
        /// The disclaimer activity receives the HTML under the extras key HtmlTextKey and the title
        /// under Title. The title is the localized disclosures string in upper case.
        /// </summary>
        void NavigateToDisclaimerActivity(string html)
        {
            var intent = new Android.Content.Intent(BaseContext, typeof(FundDisclaimerActivity));
            intent.PutExtra("HtmlTextKey", html);
            intent.PutExtra("Title", LocalizedStrings.All_Funds_Disclosures.ToUpper());
            this.NavToSlideUpActivity(intent);
        }
    }
}
