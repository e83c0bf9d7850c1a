/*
 * Hosts a three-tab bottom bar (Dashboard, Investments, Planning) above a fragment container, and
 * routes every navigation event either to a fragment stacked in the container or to a separate
 * activity. NavigateTo is the central dispatcher: tab-level destinations recolor the tab buttons
 * and go through NavToFragment, and all others go through NavToActivity. Whenever a fragment
 * becomes current, SetFragmentHandlers binds its back handler, tab click handlers and navigation
 * event subscription to this activity, so that fragment's own events come back into NavigateTo.
 * Other screens enter through the static Navigate, which packs the destination into intent extras
 * that NavigateToDestinationFromIntent reads back in OnCreate or OnNewIntent.
 */
using System.Linq;
using System.Reactive.Disposables;
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Content.PM;
using AndroidApp.Source.Util;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using Shared.Source.App.Base;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.Util.Extensions;
using Color = Android.Graphics.Color;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace AndroidApp.Source.App
{
    /// <summary>
    /// SingleTop, together with the ClearTop flag set in Navigate, makes an already running
    /// instance receive the new intent through OnNewIntent instead of a second instance being
    /// created.
    /// </summary>
    [Activity(Theme = "@style/NavBarTheme", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class BaseNavBarActivity : AppCompatActivity
    {
        /// <summary>
        /// Intent extra keys; destination and source are stored as the int value of
        /// NavigationDestinations, and the extra as a string.
        /// </summary>
        private const string NavDestinationKey = "NavDestinationKey";
        private const string NavDestinationExtraKey = "NavDestinationExtraKey";
        private const string NavSourceKey = "NavSourceKey";

        private View _dashboardTouch;
        private View _investmentsTouch;
        private View _planningTouch;
        private AppCompatImageView _dashboardIcon;
        private AppCompatImageView _investmentsIcon;
        private AppCompatImageView _planningIcon;
        private AppCompatTextView _dashboardLabel;
        private AppCompatTextView _investmentsLabel;
        private AppCompatTextView _planningLabel;

        /// <summary>
        /// Back action of the current fragment; OnBackPressed does not call the base class, so
        /// while this is null a back press does nothing.
        /// </summary>
        private Action _onBackPressed;
        /// <summary>
        /// Holds the current fragment's navigation subscription; it is replaced every time handlers
        /// are set, so only the latest fragment's events reach NavigateTo.
        /// </summary>
        private CompositeDisposable _navDisposable;
        /// <summary>
        /// Canonical class name of the fragment whose handlers are installed; IsCurrentFragment
        /// compares against it to skip repeat navigation, and NavToActivity clears it to an empty
        /// string.
        /// </summary>
        private string _currentFragmentName;

        /// <summary>
        /// Does nothing for any activity that is not a BaseNavBarActivity; otherwise copies the
        /// three tab labels from NavigationViewModel.
        /// </summary>
        public static void SetButtonLabels(Activity activity)
        {
            if (!(activity is BaseNavBarActivity baseNavBarActivity)) return;

            baseNavBarActivity.SetButtonText(Buttons.Dashboard, NavigationViewModel.DashboardLabel);
            baseNavBarActivity.SetButtonText(Buttons.Investments, NavigationViewModel.InvestmentsLabel);
            baseNavBarActivity.SetButtonText(Buttons.Planning, NavigationViewModel.PlanningLabel);
        }

        /// <summary>
        /// For example, Navigate(this, RetirementOutlookCalculator, SavingsRateConsequences) stores
        /// both enum values as ints, and the receiving instance later builds a calculator fragment
        /// for the savings-rate source.
        /// </summary>
        public static void Navigate(Activity source, NavigationDestinations destination, NavigationDestinations? navSource = null, string destinationExtra = null)
        {
            var intent = new Intent(source, typeof(BaseNavBarActivity));
            // ClearTop finishes any activities that sit above an existing nav bar activity in the
            // task, so the user lands back on the bar instead of stacking another copy.
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
            intent.PutExtra(NavDestinationKey, (int)destination);
            
            // A blank or null extra is not written, so the receiver falls back to using the source
            // as the event's Extra.
            if (!string.IsNullOrWhiteSpace(destinationExtra))
            {
                intent.PutExtra(NavDestinationExtraKey, destinationExtra);
            }

            navSource.Let(it => intent.PutExtra(NavSourceKey, (int)it));
            source.StartActivity(intent);
            source.OverridePendingTransition(Resource.Animation.transition_horizontal_slide_start, Resource.Animation.transition_horizontal_slide_end);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_base_navbar);
            GetViews();

            // On recreation the fragment manager restores the fragments by itself; only the
            // handlers, which are not saved, are rebound to the last fragment. Navigating again
            // here would add a duplicate fragment.
            if (savedInstanceState != null)
            {
                var currentFragment = SupportFragmentManager.Fragments.ElementAtOrDefault(SupportFragmentManager.Fragments.Count - 1);
                currentFragment?.Let(SetFragmentHandlers);
            }
            else
            {
                // First creation: the launching intent decides the starting screen.
                NavigateToDestinationFromIntent(Intent);
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Reused SingleTop instance: the incoming intent is routed like a fresh launch, and
            // NavToFragment pops back to the destination's fragment if it already exists.
            NavigateToDestinationFromIntent(intent);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The top back stack entry is used as an index into Fragments; with an empty back
            // stack the index is -1, ElementAtOrDefault returns null, and no handlers are bound.
            var backstackTop = SupportFragmentManager.BackStackEntryCount - 1;
            var destFragment = SupportFragmentManager.Fragments.ElementAtOrDefault(backstackTop);
            destFragment?.Let(SetFragmentHandlers);
        }

        private void NavigateToDestinationFromIntent(Intent intent)
        {
            // A missing extra yields -1, which maps to Dashboard; a null intent yields null, for
            // which null < 0 is false, so the ?? fallback also picks Dashboard.
            var destinationValue = intent?.GetIntExtra(NavDestinationKey, -1);
            var destination = destinationValue < 0 ? NavigationDestinations.Dashboard : (NavigationDestinations)(destinationValue ?? (int)NavigationDestinations.Dashboard);
            
            // When no source was stored, sourceValue is -1 and the cast gives a non-null -1 rather
            // than null; GetOutlookCalculatorFragment treats it like any source other than
            // SavingsRateConsequences.
            var sourceValue = intent?.GetIntExtra(NavSourceKey, -1);
            var source = (NavigationDestinations?)sourceValue;
            var destinationExtra = intent?.GetStringExtra(NavDestinationExtraKey);

            // A string extra, such as a fund or asset class id, takes priority over the source as
            // the event's Extra.
            if (!string.IsNullOrWhiteSpace(destinationExtra))
            {
                var destNavEvent = new NavigationViewModel.NavigationEventData { Destination = destination, Extra = destinationExtra };
                NavigateTo(destNavEvent);
                return;
            }

            var navEvent = new NavigationViewModel.NavigationEventData { Destination = destination, Extra = source };
            NavigateTo(navEvent);
        }

        /// <summary>
        /// The back press is delegated entirely to the current fragment's handler.
        /// </summary>
        public override void OnBackPressed()
        {
            _onBackPressed?.Invoke();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;

            // The toolbar Up button is handled the same way as a back press.
            if (id == Android.Resource.Id.Home)
            {
                _onBackPressed?.Invoke();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void GetViews()
        {
            _dashboardTouch = FindViewById(Resource.Id.dashboard_touch);
            _investmentsTouch = FindViewById(Resource.Id.investments_touch);
            _planningTouch = FindViewById(Resource.Id.planning_touch);
            _dashboardIcon = FindViewById<AppCompatImageView>(Resource.Id.dashboard_icon);
            _investmentsIcon = FindViewById<AppCompatImageView>(Resource.Id.investments_icon);
            _planningIcon = FindViewById<AppCompatImageView>(Resource.Id.planning_icon);
            _dashboardLabel = FindViewById<AppCompatTextView>(Resource.Id.dashboard_label);
            _investmentsLabel = FindViewById<AppCompatTextView>(Resource.Id.investments_label);
            _planningLabel = FindViewById<AppCompatTextView>(Resource.Id.planning_label);
        }

        /// <summary>
        /// Tints the label and icon of one tab together; an unknown button or a color without a
        /// mapped resource leaves the tab unchanged.
        /// </summary>
        public void SetButtonColor(Buttons button, NavigationViewModel.ButtonColors color)
        {
            var (textView, iconView) = button switch
            {
                Buttons.Dashboard => (_dashboardLabel, _dashboardIcon),
                Buttons.Investments => (_investmentsLabel, _investmentsIcon),
                Buttons.Planning => (_planningLabel, _planningIcon),
                _ => (null, null)
            };

            if (textView == null) return;
            if (iconView == null) return;

            var colorResource = color switch
            {
                NavigationViewModel.ButtonColors.Blue => Resource.Color.primaryTextColor,
                NavigationViewModel.ButtonColors.Grey => Resource.Color.inactiveColor,
                _ => (int?)null
            };

            if (colorResource == null) return;

            // GetColor resolves the color resource id to an ARGB value, which is then applied to
            // both views.
            var buttonColor = new Color(GetColor(colorResource.Value));
            textView.SetTextColor(buttonColor);
            iconView.SetColorFilter(buttonColor);
        }

        public void SetButtonText(Buttons button, string text)
        {
            var textView = button switch
            {
                Buttons.Dashboard => _dashboardLabel,
                Buttons.Investments => _investmentsLabel,
                Buttons.Planning => _planningLabel,
                _ => null
            };

            if (textView == null) return;
            
            textView.Text = text;
        }

        public void SetButtonHandler(Buttons button, Action handler)
        {
            var view = button switch
            {
                Buttons.Dashboard => _dashboardTouch,
                Buttons.Investments => _investmentsTouch,
                Buttons.Planning => _planningTouch,
                _ => null
            };

            if (view == null) return;

            // A null handler removes the click listener, leaving the tab unresponsive.
            var listener = handler == null ? null : new ViewClickListener(handler);
            view.SetOnClickListener(listener);
        }

        /// <summary>
        /// For example, AssetAllocation marks only the Investments tab with the active color and
        /// leaves the other two grey. Every destination without a case here is opened as an
        /// activity.
        /// </summary>
        public void NavigateTo(NavigationViewModel.NavigationEventData navEvent)
        {
            switch (navEvent.Destination)
            {
                case NavigationDestinations.Dashboard:
                case NavigationDestinations.ActivityHistory:
                case NavigationDestinations.VestedBalance:
                    SetTabButtonColors(NavigationViewModel.ActiveTabButtonColor);
                    NavToFragment(navEvent);
                    break;
                case NavigationDestinations.AssetAllocation:
                    SetTabButtonColors(investmentsColor: NavigationViewModel.ActiveTabButtonColor);
                    NavToFragment(navEvent);
                    break;
                case NavigationDestinations.RetirementOutlookSalaryGate:
                case NavigationDestinations.RetirementOutlookCalculator:
                    SetTabButtonColors(planningColor: NavigationViewModel.ActiveTabButtonColor);
                    NavToFragment(navEvent);
                    break;
                default:
                    NavToActivity(navEvent);
                    break;
            }
        }

        /// <summary>
        /// All three colors default to grey, so passing one named argument highlights only that
        /// tab.
        /// </summary>
        private void SetTabButtonColors(NavigationViewModel.ButtonColors dashboardColor = NavigationViewModel.ButtonColors.Grey, NavigationViewModel.ButtonColors investmentsColor = NavigationViewModel.ButtonColors.Grey, NavigationViewModel.ButtonColors planningColor = NavigationViewModel.ButtonColors.Grey)
        {
            SetButtonColor(Buttons.Dashboard, dashboardColor);
            SetButtonColor(Buttons.Investments, investmentsColor);
            SetButtonColor(Buttons.Planning, planningColor);
        }

        /// <summary>
        /// Clears the back handler and the current fragment name before leaving. The cleared name
        /// means a later NavToFragment to the same fragment is not skipped, and OnResume rebinds
        /// handlers on return. Destinations without a case, or whose Extra has the wrong type, get
        /// only this clearing.
        /// </summary>
        private void NavToActivity(NavigationViewModel.NavigationEventData navEvent)
        {
            _onBackPressed = null;
            _currentFragmentName = "";
            switch (navEvent.Destination)
            {
                // The savings rate screen opens only when Extra is a DeferralTaxType; any other
                // extra falls through and nothing is launched.
                case NavigationDestinations.SavingsRateCalculator when navEvent.Extra is SavingsRateModel.DeferralTaxType taxType:
                    NavigateToSavingsRateActivity(taxType);
                    break;
                case NavigationDestinations.DialNumber when navEvent.Extra is string phoneNumber:
                    LaunchPhoneDialer(phoneNumber);
                    break;
                case NavigationDestinations.TermsAndConditions:
                    this.NavToSlideUpActivity<Dashboard.TermsAndConditionsActivity>();
                    break;
                case NavigationDestinations.Profile:
                    this.NavToSlideUpActivity<Profile.ProfileActivity>();
                    break;
                case NavigationDestinations.FinancialLiteracy:
                    this.NavToSlideUpActivity<Dashboard.FinancialLiteracyActivity>();
                    break;
                case NavigationDestinations.RateOfReturnDetail:
                    this.NavToSlideUpActivity<Dashboard.CardItems.RateOfReturnDetailActivity>();
                    break;
                case NavigationDestinations.InvestmentsDetail:
                    NavToInvestmentDetail(navEvent);
                    break;
                case NavigationDestinations.VestedBalanceInfo:
                    this.NavToSlideUpActivity<Investments.VestedBalanceInfoActivity>();
                    break;
                case NavigationDestinations.RetirementOutlookSeeHowWeCalculate:
                    this.NavToSlideUpActivity<RetirementOutlook.RetirementOutlookSeeHowWeCalculateActivity>();
                    break;
                case NavigationDestinations.RetirementOutlookConfirm:
                    this.NavToSlideUpActivity<RetirementOutlook.RetirementOutlookConfirmActivity>();
                    break;
                case NavigationDestinations.SavingsRateReview:
                    this.NavToSlideUpActivity<SavingsRate.SavingsRateReviewActivity>();
                    break;
                case NavigationDestinations.SavingsRateConsequences:
                    this.NavToSlideUpActivity<SavingsRate.SavingsRateConsequencesActivity>();
                    break;
                case NavigationDestinations.WhyMixMatters:
                    this.NavToSlideUpActivity<AssetAllocation.WhyMixMattersActivity>();
                    break;
                case NavigationDestinations.AllFundsList:
                    this.NavToSlideUpActivity<AssetAllocation.AllFundsListActivity>();
                    break;
                case NavigationDestinations.ModelMakeupList:
                    NavToModelMakeupList(navEvent);
                    break;
            }
        }

        /// <summary>
        /// Matches by Java class name, so any instance of the same fragment class counts as
        /// current; null never matches.
        /// </summary>
        private bool IsCurrentFragment(Fragment destFragment)
        {
            if(destFragment == null) return false;
            return _currentFragmentName == destFragment.Class?.CanonicalName;
        }

        /// <summary>
        /// Fragments are tagged with the destination's enum name. There are three outcomes: the
        /// fragment is already current and nothing happens; it exists in the manager, so it is
        /// rebound and the stack is popped back to it; or a new one is created and added on top.
        /// </summary>
        private void NavToFragment(NavigationViewModel.NavigationEventData navEvent)
        {
            var tag = navEvent.Destination.ToString();
            var fragment = SupportFragmentManager.FindFragmentByTag(tag);

            if (IsCurrentFragment(fragment)) return;
            if (fragment != null)
            {
                SetFragmentHandlers(fragment);
                // Flag 0 pops only the entries above the one tagged with this name and keeps that
                // entry, so its fragment becomes the top again.
                SupportFragmentManager.PopBackStackImmediate(tag, 0);
                return;
            }

            fragment = NewFragment(navEvent);
            // Destinations without a fragment in NewFragment stop here, with the tab colors
            // already changed by NavigateTo.
            if (fragment == null) return;

            var backstackCount = SupportFragmentManager.BackStackEntryCount;
            // Same top-of-stack lookup as OnResume; the covered fragment's view is hidden from
            // accessibility services so screen readers skip it.
            var prevFragment = SupportFragmentManager.Fragments.ElementAtOrDefault(backstackCount - 1);
            prevFragment?.View?.Let(it => it.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants);

            var transaction = SupportFragmentManager.BeginTransaction();
            // Dashboard slides in horizontally and every other fragment slides up from the bottom;
            // the remaining three arguments are the exit, pop-enter and pop-exit animations.
            var animationEnter = navEvent.Destination == NavigationDestinations.Dashboard ? Resource.Animation.transition_horizontal_slide_start : Resource.Animation.transition_vertical_slide_bottom_to_top_fade;
            transaction.SetCustomAnimations(
                animationEnter,
                Resource.Animation.transition_horizontal_slide_start,
                Resource.Animation.transition_horizontal_slide_start,
                Resource.Animation.transition_horizontal_slide_end
            );
            // Handlers are bound before commit, so back and tab presses go to the new fragment
            // from this point on.
            SetFragmentHandlers(fragment);
            transaction.Add(Resource.Id.fragment_container, fragment, navEvent.Destination.ToString());
            transaction.AddToBackStack(tag);
            transaction.SetReorderingAllowed(true);
            transaction.Commit();
        }

        /// <summary>
        /// Has no effect on fragments that are not BaseNavBarFragment. The previous subscription is
        /// disposed before the new fragment subscribes, so the old fragment's events can no longer
        /// call NavigateTo.
        /// </summary>
        private void SetFragmentHandlers(Fragment destFragment)
        {
            (destFragment as BaseNavBarFragment)?.Let(f =>
            {
                _onBackPressed = f.OnBackPressed;
                SetButtonHandler(Buttons.Dashboard, f.OnDashboardNavButtonPressed);
                SetButtonHandler(Buttons.Investments, f.OnInvestmentsNavButtonPressed);
                SetButtonHandler(Buttons.Planning, f.OnPlanningNavButtonPressed);
                _navDisposable?.Dispose();
                _navDisposable = new CompositeDisposable();
                f.SubscribeToNavEvent(_navDisposable, NavigateTo);
                _currentFragmentName = destFragment.Class?.CanonicalName;
            });
        }

        /// <summary>
        /// Returns null for any destination without a fragment here, which NavToFragment treats as
        /// a no-op.
        /// </summary>
        private Fragment NewFragment(NavigationViewModel.NavigationEventData navEvent) => navEvent.Destination switch
        {
            NavigationDestinations.ActivityHistory => new ActivityHistory.ActivityHistoryFragment(),
            NavigationDestinations.AssetAllocation => new AssetAllocation.AssetAllocationFragment(),
            NavigationDestinations.Dashboard => new Dashboard.DashboardFragment(),
            NavigationDestinations.VestedBalance => new VestedBalance.VestedBalanceFragment(),
            NavigationDestinations.RetirementOutlookCalculator => GetOutlookCalculatorFragment(navEvent),
            NavigationDestinations.RetirementOutlookSalaryGate => new RetirementOutlook.RetirementOutlookSalaryGateFragment(),
            _ => null
        };

        private void LaunchPhoneDialer(string phoneNumber)
        {
            // ActionDial opens the dialer with the number filled in; it does not place the call.
            var intent = new Intent(Intent.ActionDial);
            intent.SetData(global::Android.Net.Uri.Parse("tel:" + phoneNumber));
            StartActivity(intent);
        }

        private void NavToInvestmentDetail(NavigationViewModel.NavigationEventData navEvent)
        {
            // The fund id must arrive as a string Extra; otherwise nothing opens.
            if (!(navEvent.Extra is string investmentId)) return;
            var intent = AssetAllocation.FundDetailsActivity.GetIntent(investmentId);
            this.NavToSlideUpActivity(intent);
        }

        private void NavToModelMakeupList(NavigationViewModel.NavigationEventData navEvent)
        {
            if (!(navEvent.Extra is string assetClassId)) return;
            var intent = AssetAllocation.ModelMakeupListActivity.GetIntent(assetClassId);
            this.NavToSlideUpActivity(intent);
        }

        private void NavigateToSavingsRateActivity(SavingsRateModel.DeferralTaxType taxType)
        {
            // Without a base context no intent can be built, so nothing opens.
            var context = BaseContext;
            if (context == null) return;
            var intent = SavingsRate.SavingsRateActivity.GetIntent(context, taxType);
            this.NavToSlideUpActivity(intent);
        }

        /// <summary>
        /// The source defaults to the salary gate; only an Extra equal to SavingsRateConsequences,
        /// for example the source passed to Navigate, switches it to SRCalc.
        /// </summary>
        private static RetirementOutlook.RetirementOutlookCalculatorFragment GetOutlookCalculatorFragment(NavigationViewModel.NavigationEventData navEvent)
        {           
            var navSource = global::Shared.Source.App.RetirementOutlook.RetirementOutlookCalculatorViewModel.NavigationSource.RetirementOutlookSalaryGate;
            if (navEvent.Extra is NavigationDestinations navSourceDest && navSourceDest == NavigationDestinations.SavingsRateConsequences)
            {
                navSource = global::Shared.Source.App.RetirementOutlook.RetirementOutlookCalculatorViewModel.NavigationSource.SRCalc;
            }

            return new RetirementOutlook.RetirementOutlookCalculatorFragment(navSource);
        }

        /// <summary>
        /// Keys for the three tabs, mapped to their views in SetButtonColor, SetButtonText and
        /// SetButtonHandler.
        /// </summary>
        public enum Buttons
        {
            Dashboard,
            Investments,
            Planning
        }
    }
}
