/*
 * Drives a fund details screen. On each ViewDidShow it fetches the selected plan's dashboard data
 * and, for the fund id given in SetUp, the fund's details paired with its asset-allocation entry.
 * The results pass through private Subjects into one Zip built in the constructor. That Zip caches
 * the brand flag and the disclaimer HTML, maps the fund into four header streams and a list of
 * detail rows, and lowers the loading count. Row and link handlers later read the link URIs and
 * disclaimer cached by that mapping, and emit popover text, navigation events, URLs and analytics.
 * A loading counter is raised at each pull and lowered by a completed mapping or by the first
 * failed fetch, which an interlocked flag picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Shared.Resources.Localization;
using Shared.Source.Analytics;
using Shared.Source.Api.Veldania;
using Shared.Source.App.AssetAllocation.FundDetails;
using Shared.Source.App.AssetAllocation.List;
using Shared.Source.App.Base;
using Shared.Source.App.Transaction;
using Shared.Source.Enums;
using static Shared.Source.GraphQL.AppModels.AssetAllocationsModel;

using static Shared.Source.GraphQL.AppModels.DashboardModel;
using static Shared.Source.GraphQL.AppModels.FundDetailsModel;
using Shared.Source.Util;
using Shared.Source.Util.DevelopmentFeatureFlags;
using Shared.Source.Util.Extensions;



using FundPerformanceClass = Shared.Source.GraphQL.AppModels.FundDetailsModel.FundPerformanceClass;
using AssetTopCategory = Shared.Source.App.AssetAllocation.List.AssetTopCategory;
using FundType = Shared.Source.GraphQL.AppModels.FundDetailsModel.FundType;
using Plan = Shared.Source.GraphQL.AppModels.DashboardModel.Plan;

namespace Shared.Source.App.AssetAllocation
{
    public class FundDetailsViewModel : NavigationViewModel, IViewModel
    {
        /// <summary>
        /// Static, so setting it switches every instance to FundDetailsDummyData for both the
        /// header and the list mapping. It is read each time a mapping runs, not at construction,
        /// so changing it takes effect on the next pull.
        /// </summary>
        public static bool UseDummyData = false;
    
        /// <summary>
        /// The view's fixed texts are expression-bodied, so each access reads the localized or
        /// accessibility resource again instead of a cached copy.
        /// </summary>
        public static string CloseButtonAccessibilityString => AccessibilityStrings.Close_Button;
        public static string CloseButtonText => LocalizedStrings.Close;
        public static string BenchmarkTitle => LocalizedStrings.FundDetails_Benchmark;
        public static string ErrorCopy => LocalizedStrings.AssetAllocation_CurrentInvestments_ErrorState;
        public static string ErrorTitle => LocalizedStrings.Full_Screen_Error_Title;

        /// <summary>
        /// Handed to SetUp; FundId picks the fund whose details and asset-allocation entry each
        /// pull fetches, and it is also the argument of the model makeup navigation.
        /// </summary>
        public class SetupData : ISetupData
        {
            public string FundId;
        }

        //Public observables
        public IObservable<string> Ticker => _ticker;
        /// <summary>
        /// The header streams are backed by ReplaySubjects of size one, so a view that subscribes
        /// after a pull still receives the latest fund name, ownership and category values.
        /// </summary>
        public IObservable<FundName> FundNameData => _fundNameData;
        public IObservable<OwnershipRow> OwnershipData => _ownershipData;
        public IObservable<CategoriesRow> CategoriesData => _categoriesData;

        /// <summary>
        /// Derived from each dashboard emission's brand through the branding helper, so it emits
        /// nothing until a dashboard fetch succeeds and emits again on every later one.
        /// </summary>
        public readonly IObservable<Util.IBrand> PartnerBrand;
        /// <summary>
        /// Emits Unit after each zipped mapping. The Subjects feeding the Zip don't replay, so the
        /// view has to subscribe before ViewDidShow starts a pull; values pushed earlier never
        /// reach the Zip.
        /// </summary>
        public IObservable<Unit> DataUpdated;


        /// <summary>
        /// Keeps only the latest ticker; a later pull replaces it for every new subscriber.
        /// </summary>
        private ReplaySubject<string> _ticker = new ReplaySubject<string>(1);
        private readonly ReplaySubject<FundName> _fundNameData = new ReplaySubject<FundName>(1);
        private readonly ReplaySubject<OwnershipRow> _ownershipData = new ReplaySubject<OwnershipRow>(1);
        private readonly ReplaySubject<CategoriesRow> _categoriesData = new ReplaySubject<CategoriesRow>(1);
        /// <summary>
        /// Holds the current detail rows; each mapping replaces its whole contents through SetData
        /// instead of adding to them.
        /// </summary>
        private readonly ListDataSource<IFundDetailsListItem> _details = new ListDataSource<IFundDetailsListItem>();
        /// <summary>
        /// Filled once in the constructor from _errorListItems and not changed afterwards by this
        /// class.
        /// </summary>
        public readonly ListDataSource<IFundDetailsListItem> ErrorListSource = new ListDataSource<IFundDetailsListItem>();
        /// <summary>
        /// A single ErrorRow, so ErrorListSource always holds exactly one row.
        /// </summary>
        private readonly List<IFundDetailsListItem> _errorListItems = new List<IFundDetailsListItem> { new ErrorRow() };

        public IObservable<string> ShowMorningStarPopover => _showMorningStarPopover;
        public IObservable<string> ShowExpenseRatioPopover => _showExpenseRatioPopover;
        public IObservable<string> ShowMutualDisclaimerHtmlView => _showMutualDislaimerPopover;
        public IListDataSource<IFundDetailsListItem> Details => _details;
        public IObservable<Uri> NavigateToUrl => _navigateToUrl;
        /// <summary>
        /// Reflects the counter in _loadingEvent, which ToggleLoadState raises once per pull and
        /// lowers on a completed mapping or on the pull's first failure.
        /// </summary>
        public IObservable<bool> Loading => _loadingEvent.IsLoadingObservable;
        /// <summary>
        /// Emits NetworkError from either fetch's error handler and NoError after each successful
        /// fund fetch; nothing is emitted before a pull has finished a fetch.
        /// </summary>
        public IObservable<ErrorState> Error => _error;


        // Private observables
        private readonly Subject<IPlanFund> _fundDetailsData = new Subject<IPlanFund>();
        /// <summary>
        /// Fed by GetFundData just before _fundDetailsData. Zip pairs the two by position, so each
        /// overview is mapped together with the details from the same fund emission.
        /// </summary>
        private readonly Subject<FundOverview> _fundOverviewData = new Subject<FundOverview>();
        /// <summary>
        /// Every plan pushed here is read twice in the constructor, once for the brand flag and
        /// once for the disclaimer, so those two Zip inputs advance together.
        /// </summary>
        private readonly Subject<Plan> _dashboardData = new Subject<Plan>();
        private readonly Subject<string> _showMorningStarPopover = new Subject<string>();
        private readonly Subject<string> _showExpenseRatioPopover = new Subject<string>();
        private readonly Subject<string> _showMutualDislaimerPopover = new Subject<string>();
        private readonly Subject<Uri> _navigateToUrl = new Subject<Uri>();
        /// <summary>
        /// Counts pending pulls; Loading is taken from it, and Increment and Decrement calls must
        /// stay paired.
        /// </summary>
        private readonly LoadingStateTracker _loadingEvent = new LoadingStateTracker();
        private readonly Subject<ErrorState> _error = new Subject<ErrorState>();

        //Private Variables
        private readonly IVeldaniaRepository _veldaniaRepository;
        /// <summary>
        /// Cached from the latest zipped dashboard value. OnProspectusLinkPressed reads it in the
        /// DalviTec case, so before the first mapping it is null and that press does nothing.
        /// </summary>
        private string _disclaimerHtml;
        /// <summary>
        /// True when the dashboard brand equals BrandIdentifier.Mutual. It is set inside the Zip
        /// step, before SetLinkUris and the list mapping read it.
        /// </summary>
        private bool _isDalviTec;
        /// <summary>
        /// Set only by SetUp; PullData, the asset-allocation lookup and the model makeup navigation
        /// all read it.
        /// </summary>
        private string _fundId;
        /// <summary>
        /// Both URIs are set by SetLinkUris only when the fund supplies a non-empty URL, so a value
        /// from an earlier pull stays if a later fund has none.
        /// </summary>
        private Uri _factSheetOrFundInfoUri;
        private Uri _prospectusUri;
        /// <summary>
        /// Used as a 0 or 1 flag and reset at each pull. Interlocked.Exchange lets only the first
        /// failing fetch of a pull lower the loading count, even if both error handlers run on
        /// different threads.
        /// </summary>
        private int _pullFailed;

        /// <summary>
        /// Values pushed on Error; NoError clears a shown error after a successful fund fetch.
        /// </summary>
        public enum ErrorState
        {
            NoError,
            NetworkError
        }

        /// <summary>
        /// Only wires the pipeline and fills the error list; nothing is fetched until ViewDidShow
        /// calls PullData.
        /// </summary>
        public FundDetailsViewModel(IVeldaniaRepository repository, IBrandingHelper brandingHelper, IAnalyticsController analytics) : base(analytics)
        {
            LocalLogger.Log(nameof(FundDetailsViewModel), "constructor", "Entered constructor");

            _veldaniaRepository = repository;
            // SelectBrand reads the brand from each plan and MapBrand turns it into the branding
            // helper's brand object.
            PartnerBrand = _dashboardData.SelectBrand().MapBrand(brandingHelper);

            // A plan whose brand is Mutual yields true here, and the Zip step stores that value in
            // _isDalviTec.
            var isMutual = _dashboardData.SelectBrand().Select((brandId) => brandId == BrandIdentifier.Mutual);
            // Each plan's FundDisclaimer is read here and zipped into the same step as the brand
            // flag.
            var disclaimerHtml = _dashboardData.Select(x => x.FundDisclaimer);

            // DataUpdated emits once all four sources have produced their next value, that is once
            // per pull in which both the fund fetch and the dashboard fetch succeed, so the screen
            // stays loading until then and each fund's details are mapped with their own overview.
            // The brand and disclaimer are cached into fields here, before the mapping steps run,
            // because SetLinkUris and the list mapping read _isDalviTec and _disclaimerHtml.
            DataUpdated = Observable.Zip(_fundDetailsData, _fundOverviewData, isMutual, disclaimerHtml, (planFund, fundOverview, isMutualBrand, disclaimer) => { _isDalviTec = isMutualBrand; _disclaimerHtml = disclaimer; return new Tuple<IPlanFund, FundOverview>(planFund, fundOverview); }).Also(MapApiDataToHeaderData)
                .Also(MapApiDataToListViewData)
                .Also(x => ToggleLoadState(false))
                .Select(it => Unit.Default);
            // Done here so the error list is ready before any fetch can fail.
            ErrorListSource.SetData(_errorListItems);
        }

        /// <summary>
        /// Any other setup type, or null, is ignored and leaves _fundId as it was, so the next pull
        /// uses the previous id, or null if none was ever set.
        /// </summary>
        public void SetUp(ISetupData setupData = null)
        {
            if (!(setupData is SetupData fundData)) return;
            _fundId = fundData.FundId;
        }

        /// <summary>
        /// Every appearance starts a fresh pull, so returning to the screen refetches both sources
        /// and rebuilds the header and the list.
        /// </summary>
        public void ViewDidShow()
        {
            
            LocalLogger.Log(nameof(FundDetailsViewModel), "ViewDidShow", "");
            PullData();
        }

        public void TearDown()
        {
           
        }

        /// <summary>
        /// True increments the tracker and false decrements it, so each true needs exactly one
        /// matching false or Loading stays on.
        /// </summary>
        private void ToggleLoadState(bool isLoading)
        {
            LocalLogger.Log(nameof(FundDetailsViewModel), "ToggleLoadState", "isloading = " + isLoading);

            if (isLoading)
            {

                _loadingEvent.Increment();
            }
            else _loadingEvent.Decrement();
        }

        public void OnInvestmentButtonPressed()
        {
        }

        /// <summary>
        /// The isDalviTec argument only picks which analytics event fires. The address always comes
        /// from _factSheetOrFundInfoUri, which SetLinkUris chose using the cached brand. Nothing
        /// fires when no URI has been set yet.
        /// </summary>
        public void OnFactSheetOrFundInfoLinkPressed(bool isDalviTec)
        {
            if (_factSheetOrFundInfoUri == null) return;
            var analyticsEvent = isDalviTec ? AnalyticsEvent.FundMutualFundInfo : AnalyticsEvent.FundModelFundinfo;
            _analytics.FireEvent(analyticsEvent);
            _navigateToUrl.OnNext(_factSheetOrFundInfoUri);
        }

        /// <summary>
        /// In the non-DalviTec case the prospectus URL is opened. In the DalviTec case the plan's
        /// disclaimer HTML is shown in a popover instead, and nothing happens if that HTML is
        /// empty.
        /// </summary>
        public void OnProspectusLinkPressed(bool isDalviTec)
        {
            if (!isDalviTec)
            {
                if (_prospectusUri != null)
                {
                    _navigateToUrl.OnNext(_prospectusUri);
                    _analytics.FireEvent(AnalyticsEvent.FundModelProspectus);
                }
            }
            else if (!string.IsNullOrEmpty(_disclaimerHtml))
            {
                _showMutualDislaimerPopover.OnNext(_disclaimerHtml);
                _analytics.FireEvent(AnalyticsEvent.FundMutualPerformanceDisclosuresLink);
            }
        }

        /// <summary>
        /// Does nothing unless the development feature flag is on. Otherwise it logs analytics and
        /// navigates to the model makeup list, passing the current _fundId.
        /// </summary>
        public void HandleModelMakeupPressedAction()
        {
            if (DevelopmentFeatureFlags.IsEnabled(FeatureFlag.FundDetailsModelMakeupButton))
            {
                _analytics.FireEvent(AnalyticsEvent.FundModelInvestments);
                FireNavEvent(NavigationDestinations.ModelMakeupList, _fundId);
            }

        }

        /// <summary>
        /// Handed to the Morningstar row as its press handler; it emits the popover HTML and then
        /// logs the analytics event.
        /// </summary>
        private void HandleMorningStarButtonPressedAction()
        {
            _showMorningStarPopover.OnNext(HtmlStrings.MorningStart_Popover);
            _analytics.FireEvent(AnalyticsEvent.MyInvestmentsMorningstarLink);
        }

        /// <summary>
        /// Handler for the expense ratio row. Unlike the Morningstar handler, it logs no analytics.
        /// </summary>
        private void HandleExpenseRatioButtonPressedAction()
        {
            _showExpenseRatioPopover.OnNext(HtmlStrings.ExpenseRatio_Popover);
        }

        /// <summary>
        /// Navigates back to the asset allocation screen; no state here is cleared first.
        /// </summary>
        public void HandleDismissAction()
        {
            FireNavEvent(NavigationDestinations.AssetAllocation);
        }

        private void PullData()
        {
            LocalLogger.Log(nameof(FundDetailsViewModel), "PullData", "");
            // One increment per pull is matched by one decrement, either in DataUpdated or in the
            // first error handler that runs; if both fetches fail, the second one leaves the count.
            ToggleLoadState(true);
            // Reset so that the first failure of this pull, and not one from an earlier pull, is
            // the one that lowers the loading count.
            _pullFailed = 0;
            // The dashboard request is started before the fund request, but nothing waits on it;
            // Zip in the constructor lines the two results up whichever arrives first.
            GetDashboardData();
            GetFundData(_fundId);
        }

        /// <summary>
        /// CombineLatest needs a value from both sources. TakeLast(1) holds the latest pair until
        /// both sources complete, so nothing reaches the Subjects before then.
        /// </summary>
        private void GetFundData(string fundId)
        {
            LocalLogger.Log(nameof(FundDetailsViewModel), "GetFundData", "");
            // The fund details and the asset allocation entry for the same fund are paired, so
            // each emission carries both parts; a fund held both directly and inside a model has
            // two entries, and only the last pair (the direct holding) is passed on, once per
            // pull. If either source fails, the error path runs.
            _veldaniaRepository.GetFundDetailsObservable(fundId)
                .CombineLatest(GetAssetAllocationObservable())
                .TakeLast(1)
                .Subscribe(data =>
                {
                    //Tells the header data what it needs to map; a fund the member doesn't hold has no overview
                    _fundOverviewData.OnNext(data.Item2 ?? new FundOverview { Fund = new Fund() });
                    // If the dashboard value is already waiting in the Zip, this OnNext runs the
                    // whole mapping synchronously before RefreshErrorState is called.
                    _fundDetailsData.OnNext(data.Item1);
                    RefreshErrorState();
                }, error =>
                {
                    // Exchange returns the previous flag, so only the first failing fetch of a
                    // pull sees 0 and lowers the count.
                    if (Interlocked.Exchange(ref _pullFailed, 1) == 0) ToggleLoadState(false);
                    _error.OnNext(ErrorState.NetworkError);
                });
        }

        /// <summary>
        /// Called anew each time GetFundData runs, so SelectFund uses the _fundId current at that
        /// pull.
        /// </summary>
        private IObservable<FundOverview> GetAssetAllocationObservable()
        {
            try
            {
                return _veldaniaRepository.GetAssetAllocations().SelectFund(_fundId);
            }
            catch (Exception e)
            {
                // The throw is passed on as the sequence's error, so GetFundData's error handler
                // ends the loading and shows the network error.
                return Observable.Throw<FundOverview>(e);
            }
        }

        private void GetDashboardData()
        {
            // The dashboard is narrowed to the plan whose id the repository reports as selected.
            // Each plan that comes through is pushed into _dashboardData, which drives
            // PartnerBrand and two of the Zip's inputs.
            _veldaniaRepository.GetDashboardDataObservable()
                .SelectPlan(_veldaniaRepository.GetSelectedPlanIid())
                .Subscribe(data =>
                {
                    //Tells the header data what it needs to map
                    LocalLogger.Log(nameof(FundDetailsViewModel), "GetDashboardData", "Subscription block - received dashboard data");
                    _dashboardData.OnNext(data);
                }, error =>
                {
                    _error.OnNext(ErrorState.NetworkError);
                    if (Interlocked.Exchange(ref _pullFailed, 1) == 0) ToggleLoadState(false);
                });
        }

        /// <summary>
        /// Called after each successful fund fetch, so a NetworkError shown from an earlier pull is
        /// replaced with NoError.
        /// </summary>
        private void RefreshErrorState()
        {
            _error.OnNext(ErrorState.NoError);
        }

        /// <summary>
        /// Unpacks the Zip's tuple so the header mapping can take the fund and its overview as
        /// separate arguments.
        /// </summary>
        private void MapApiDataToHeaderData(Tuple<IPlanFund, FundOverview> fundAndOverview)
        {
            MapApiDataToHeaderData(fundAndOverview.Item1, fundAndOverview.Item2);
        }

        /// <summary>
        /// Pushes one value into each of the four header ReplaySubjects. The name row takes its
        /// ownership type from the overview's share count and never shows its action row.
        /// </summary>
        private void MapApiDataToHeaderData(IPlanFund investmentOption, FundOverview fundOverview)
        {
            if (FundDetailsViewModel.UseDummyData)
            {
                var dummyHeaderData = FundDetailsDummyData.GetSelectedHeaderDataset();
                
                _fundNameData.OnNext(dummyHeaderData.FundNameHeader);
                _ticker.OnNext(dummyHeaderData.Ticker);
                _ownershipData.OnNext(dummyHeaderData.OwnershipRow);
                _categoriesData.OnNext(dummyHeaderData.CategoriesRow);
            }
            else
            {
                _ticker.OnNext(investmentOption.Ticker);
                _fundNameData.OnNext(new FundName(OnInvestmentButtonPressed)
                {
                    Name = investmentOption.Name,
                    OwnershipType = DetermineOwnershipStatus(fundOverview),
                    ShowActionRow = false
                });

                // Model funds take their balance date from the overview. Every other type,
                // including Core and CompanyStock, goes through the non-model mapping, which can
                // fall back to a price-only row.
                switch (investmentOption.Type)
                {
                    case FundType.Model:
                        _ownershipData.OnNext(MapModelOwnershipRow(investmentOption, fundOverview));
                        break;
                    default:
                        _ownershipData.OnNext(MapNonModelOwnershipRow(investmentOption, fundOverview));
                        break;
                }

                // The ?. keeps a category with no mapped name as null instead of throwing on
                // ToUpper; the color is mapped from the top category alone.
                _categoriesData.OnNext(new CategoriesRow
                {
                    TopCategoryName = investmentOption.AssetTopCategory.MapApiDataToTopCategoryLongName()?.ToUpper(),
                    SubCategoryName = investmentOption.SubAssetCategory.MapApiDataToSubCategoryName()?.ToUpper(),
                    Color = investmentOption.AssetTopCategory.MapApiDataToTopCategoryColor()
                });

            }

        }

        /// <summary>
        /// For example, balance null and percentage 0 with Price 12.5 gives a row with only the
        /// price and its date. The same fund with Price 0 hides the row. A balance of 1500 with a
        /// non-zero percentage gives a balance row dated by the plan fund's PriceDate. An IPlanFund
        /// that isn't a PlanFund hides the row.
        /// </summary>
        private static OwnershipRow MapNonModelOwnershipRow(IPlanFund iPlanFund, FundOverview fundOverview)
        {
            if (!(iPlanFund is PlanFund nonModelInvestmentOption))
            {
                return new OwnershipRow { ShowOwnershipRow = false };
            }

            var balance = fundOverview.Fund.Balance;
            var percentage = fundOverview.Fund.Percentage;
            // A fund counts as not held only when balance and percentage are both null or zero; if
            // either one is non-zero, the balance row is shown.
            if ((balance == null || balance == 0.0m) && (percentage == null || percentage == 0.0m))
            {
                return nonModelInvestmentOption.Price == 0.0m ? new OwnershipRow { ShowOwnershipRow = false } : new OwnershipRow
                {
                    Price = nonModelInvestmentOption.Price.ToDollarValueString(),
                    PriceDate = nonModelInvestmentOption.PriceDate.ToEstString()
                };
            }

            // Balance can be null here when only the percentage is set, and then the balance text
            // stays null.
            return new OwnershipRow
            {
                Balance = balance?.ToDollarValueString(),
                BalanceDate = nonModelInvestmentOption.PriceDate.ToEstString(),
                PercentPortfolio = percentage.ToPercentValueString()
            };
        }

        /// <summary>
        /// Uses the same held test as the non-model case, but an unheld model fund always hides the
        /// row. Its balance date comes from the overview's Fund, not from the plan fund. An
        /// IPlanFund that isn't a PlanModelFund also hides the row.
        /// </summary>
        private static OwnershipRow MapModelOwnershipRow(IPlanFund iPlanFund, FundOverview fundOverview)
        {
            if (!(iPlanFund is PlanModelFund modelInvestmentOption))
            {
                return new OwnershipRow { ShowOwnershipRow = false };
            }

            var balance = fundOverview.Fund.Balance;
            var percentage = fundOverview.Fund.Percentage;
            if ((balance == null || balance == 0.0m) && (percentage == null || percentage == 0.0m))
            {
                return new OwnershipRow { ShowOwnershipRow = false };
            }

            return new OwnershipRow
            {
                Balance = balance?.ToDollarValueString(),
                BalanceDate = fundOverview.Fund.PriceDate.ToEstString(),
                PercentPortfolio = percentage.ToPercentValueString()
            };
        }

        /// <summary>
        /// Unpacks the Zip's tuple for the list mapping, after the header mapping has already run
        /// for the same pair.
        /// </summary>
        private void MapApiDataToListViewData(Tuple<IPlanFund, FundOverview> fundAndOverview)
        {
            LocalLogger.Log(nameof(FundDetailsViewModel), "MapApiDataToListViewData", "Will map fund details data");
            MapApiDataToListViewData(fundAndOverview.Item1, fundAndOverview.Item2);
        }

        /// <summary>
        /// Rebuilds the whole detail list and the cached link URIs from one fund and its overview.
        /// </summary>
        private void MapApiDataToListViewData(IPlanFund investmentOption, FundOverview fundOverview)
        {
            if (FundDetailsViewModel.UseDummyData)
            {
                var investmentOptionData = FundDetailsDummyData.GetSelectedListDataset(HandleModelMakeupPressedAction, HandleMorningStarButtonPressedAction);
                // The dummy path sets both link URIs to the same fixed address before loading
                // FundDetailsDummyData's list.
                _factSheetOrFundInfoUri = new Uri("https://google.com");
                _prospectusUri = new Uri("https://google.com");
                _details.SetData(investmentOptionData?.ToList());

            }
            else
            {
                //Sets our URI's for use later
                SetLinkUris(investmentOption, _isDalviTec);

                // The instance handlers are passed to the static builder as delegates, so the rows
                // call back into this view model while the builder keeps no state of its own.
                var investmentOptionData = MapApiDataToListViewData(investmentOption,
                    fundOverview,
                    OnFactSheetOrFundInfoLinkPressed,
                    OnProspectusLinkPressed,
                    HandleModelMakeupPressedAction,
                    HandleMorningStarButtonPressedAction,
                    HandleExpenseRatioButtonPressedAction,
                    DetermineOwnershipStatus(fundOverview), _isDalviTec);

                _details.SetData(investmentOptionData?.ToList());
            }
        }

        /// <summary>
        /// The prospectus URI always comes from ProspectusUrl. The fund-info URI comes from
        /// DalviTecFundLinkUrl in the DalviTec case and from FactSheetUrl otherwise. An empty URL
        /// leaves the earlier URI in place, and a string that isn't a valid absolute URI makes the
        /// Uri constructor throw.
        /// </summary>
        private void SetLinkUris(IPlanFund investmentOption, bool isDalviTec)
        {
            if (!string.IsNullOrEmpty(investmentOption.ProspectusUrl))
            {
                _prospectusUri = new Uri(investmentOption.ProspectusUrl);
            }
            if (isDalviTec && !string.IsNullOrEmpty(investmentOption.DalviTecFundLinkUrl))
            {
                _factSheetOrFundInfoUri = new Uri(investmentOption.DalviTecFundLinkUrl);
            }
            if (!isDalviTec && !string.IsNullOrEmpty(investmentOption.FactSheetUrl))
            {
                _factSheetOrFundInfoUri = new Uri(investmentOption.FactSheetUrl);
            }
        }

        /// <summary>
        /// Row order is fixed: Morningstar, benchmark, description, shares, price, expense ratio,
        /// model chart and rebalance, performance, links, disclaimers. Each row is added only when
        /// its condition holds, except the description, which is always added.
        /// </summary>
        private static IEnumerable<IFundDetailsListItem> MapApiDataToListViewData(IPlanFund apiData,
            FundOverview fundOverview,
            Action<bool> onFactSheetLinkPressed,
            Action<bool> onProspectusLinkPressed,
            Action handleModelMakeupPressedAction,
            Action handleMorningStarButtonPressedAction,
            Action handleExpenseRatioPressedAction,
            FundName.FundOwnershipType ownershipType, bool isDalviTec)
        {
            var list = new List<IFundDetailsListItem>();
            // Model funds hide the description's button and separator and get the ring chart and
            // rebalance rows instead of price and expense ratio.
            var isModelFund = apiData.Type == FundType.Model;


            //Morningstar Row
            if (apiData.MorningstarRating != MorningstarRating.Norating)
            {
                // Norating is already filtered out above, so MapMorningStarRating returns 1 to 5
                // here, except for any enum value outside its cases.
                list.Add(new MorningStarRow { OnItemPressed = handleMorningStarButtonPressedAction, Rating = MapMorningStarRating(apiData.MorningstarRating) });
            }

            //If there's a secondary benchmark, add it
            if (!string.IsNullOrEmpty(apiData.MorningstarSecondaryBenchmark))
            {
                // This row is only added when a secondary benchmark exists, so
                // BenchmarkStyleableString's unavailable fallback is never reached from here.
                list.Add(new BenchmarkRow { Benchmark = BenchmarkStyleableString(apiData.MorningstarSecondaryBenchmark) });
            }

            //Fund Description
            list.Add(new FundDescription
            {
                Description = apiData.Description,
                ShouldShowButton = !isModelFund && !string.IsNullOrEmpty(apiData.Description),
                ShouldShowSeparator = !isModelFund
            });

            //Shares | Only shown if the fund is currently held in user's portfolio
            if (fundOverview.Fund.Shares != null && fundOverview.Fund.Shares.Value > 0.0m)
            {
                // The format adds thousands separators and up to four decimals without trailing
                // zeros: 1234.56789 becomes "1,234.5679" and 100 becomes "100".
                list.Add(new SharesRow { SharesCount = fundOverview.Fund.Shares.Value.ToString("#,##0.####") });
            }

            //Price Row
            if (apiData.Type == FundType.Default || apiData.Type == FundType.Core)
            {
                // Default and Core funds are read as PlanFund for Price and PriceDate.
                var nonModelInvestmentOption = apiData as PlanFund;

                // The price date is shown only when the member holds shares, which
                // DetermineOwnershipStatus decided from the overview.
                var priceRow = new PriceRow
                {
                    Price = nonModelInvestmentOption.Price.ToDollarValueString(2, "").ToDollarStyleableString(),
                    Date = ownershipType == FundName.FundOwnershipType.Owned ? nonModelInvestmentOption.PriceDate.ToEstString() : null
                };
                list.Add(priceRow);
            }

            //Expense Ratio
            if (apiData.Type == FundType.Default || apiData.Type == FundType.Core)
            {
                // Only Default and Core funds get price and expense ratio rows; Model and
                // CompanyStock funds skip both.
                var expenseRatioRow = new ExpenseRatioRow(handleExpenseRatioPressedAction)
                {
                    Value = apiData.ExpenseRatio.GetStyleablePercentOrNA(3)
                };

                list.Add(expenseRatioRow);
            }

            //Model Ring Chart
            if (isModelFund)
            {
                // Model funds are read as PlanModelFund for their target composition and rebalance
                // details. Pressing the ring chart calls the model makeup handler, which is gated
                // by the feature flag.
                var modelPlanFundData = apiData as PlanModelFund;
                var ringChartRow = new ModelRingChart(handleModelMakeupPressedAction)
                {
                    ChartKeyTitle = LocalizedStrings.ModelDetails_Chart_Title,
                    SeeInvestmentsButtonText = LocalizedStrings.ModelDetails_See_Investments_Button,
                    AssetTopCategories = MapModelCategoryData(modelPlanFundData.TargetSubFundComposition, fundOverview.Fund.Balance.GetValueOrDefault())
                };
                list.Add(ringChartRow);

                //Rebalance Date Data
                list.Add(MapRebalanceData(modelPlanFundData));
            }

            //Performance Data
            switch (apiData.Type)
            {
                // Only Default funds with past performance get the tabbed performance section;
                // Core and Model funds get nothing from this switch.
                case FundType.Default when apiData.PastPerformance != null:
                {
                    list.Add(MapPerformanceData(apiData));
                    break;
                }
                // A company stock fund is always a PlanFund. Without a Companystock entry in
                // PastPerformance the 52-week high, low and date show as not available.
                case FundType.CompanyStock when apiData.PastPerformance != null:
                {
                    var companyStockData = apiData as PlanFund;
                    var stockData = apiData.PastPerformance.Where(x => x.Type == PerformanceType.Companystock).FirstOrDefault() ?? new PerformanceDetail();
                    var high = stockData.FiftyTwoWeekHighPrice.HasValue;
                    var low = stockData.FiftyTwoWeekLowPrice.HasValue;
                    // The spoken date uses the long date form, or the accessibility not-available
                    // text when there is no as-of date.
                    var dateAccessibilityLabelString = stockData.AsOfDate.HasValue ? stockData.AsOfDate.Value.ToLongDateString() : AccessibilityStrings.NotAvailable;
                    var companyPriceRow = new CompanyStockPriceRow
                    {
                        PriceTitle = LocalizedStrings.FundDetails_Price.ToUpper(),
                        Price = companyStockData.Price.ToDollarValueString(2, "").ToDollarStyleableString(),
                        HighPriceHasValue = high,
                        HighTitle = LocalizedStrings.FundDetails_FiftyTwoWeekHigh,
                        HighValue = high ? stockData.FiftyTwoWeekHighPrice.GetValueOrDefault().ToDollarValueString(2, "").ToDollarStyleableString() : LocalizedStrings.NotAvailable.ToStyleableString(),
                        LowPriceHasValue = low,
                        LowTitle = LocalizedStrings.FundDetails_FiftyTwoWeekLow,
                        LowValue = low ? stockData.FiftyTwoWeekLowPrice.GetValueOrDefault().ToDollarValueString(2, "").ToDollarStyleableString() : LocalizedStrings.NotAvailable.ToStyleableString(),
                        AsOfDate = LocalizedStrings.FundDetails_FiftyTwoWeekHighLowAsOfDate + " " + stockData.AsOfDate.ToEstString(),
                        AsOfDateAccessibilityLabel = LocalizedStrings.FundDetails_FiftyTwoWeekHighLowAsOfDate + ": " + dateAccessibilityLabelString
                    };
                    list.Add(companyPriceRow);
                    break;
                }
            }

            //Links

            var links = new LinksRow(isDalviTec, apiData, onFactSheetLinkPressed, onProspectusLinkPressed, apiData.DalviTecFundLinkUrl);
            // LinksRow decides from the brand and fund data which links to show, and the row is
            // dropped when it shows neither.
            if (links.ShowFactSheet || links.ShowProspectus)
            {
                list.Add(links);
            }

            //Disclaimers Row
            if (apiData.Disclaimers != null)
            {
                // Disclaimers are copied into a new list; a null collection adds no row, and an
                // empty one adds an empty row.
                var disclaimerRow = new DisclaimersRow { Disclaimers = apiData.Disclaimers.ToList() };
                list.Add(disclaimerRow);
            }

            // Drops any null row before the list is handed to _details.
            return list.Where(x => x != null);
        }

        /// <summary>
        /// A rebalance date whose day equals defaultDate counts as missing and is shown as the
        /// localized NotAvailable text. Comparing .Date ignores any time of day.
        /// </summary>
        private static ModelRebalanceRow MapRebalanceData(PlanModelFund modelPlanFundData)
        {

            var defaultDate = new DateTime(1900, 1, 1);
            var lastRebalanceDate = modelPlanFundData.RebalanceDetails.LastRebalanceDate;
            var nextRebalanceDate = modelPlanFundData.RebalanceDetails.NextRebalanceDate;
            var lastDateString = lastRebalanceDate.Date == defaultDate.Date ? LocalizedStrings.NotAvailable : lastRebalanceDate.ToEstString();
            var nextDateString = nextRebalanceDate.Date == defaultDate.Date ? LocalizedStrings.NotAvailable : nextRebalanceDate.ToEstString();
            // The spoken label uses the accessibility NotAvailable string for a missing date
            // rather than the visible one.
            var accessibilityLabel = string.Format(AccessibilityStrings.ModelDetail_RebalanceRow,
                $"{(lastRebalanceDate.Date == defaultDate.Date ? AccessibilityStrings.NotAvailable : lastDateString)}",
                $"{(nextRebalanceDate.Date == defaultDate.Date ? AccessibilityStrings.NotAvailable : nextDateString)}");

            return new ModelRebalanceRow
            {
                LastRebalanceDate = lastDateString,
                NextRebalanceDate = nextDateString,
                AccessiblityLabel = accessibilityLabel
            };
        }

        /// <summary>
        /// ChartData is Percentage times 100, so an entry of 0.35 charts as 35, while PercentValue
        /// is formatted by ToPercentValueString from the raw 0.35.
        /// </summary>
        private static ListDataSource<AssetTopCategory> MapModelCategoryData(List<PercentageByTopCategory> targetSubFundComposition, decimal balance)
        {
            var assetTopCategories = targetSubFundComposition
                .Select(x => new AssetTopCategory
                {
                    TopCategoryType = x.TopCategory,
                    PercentValue = x.Percentage.ToPercentValueString(),
                    CategoryColor = x.TopCategory.MapApiDataToTopCategoryColor(),
                    LongName = x.TopCategory.MapApiDataToTopCategoryLongName(),
                    ShortName = x.TopCategory.MapApiDataToTopCategoryShortName(),
                    ChartData = x.Percentage * 100,
                    CategorySectionHeaderAssessiblityLabel = x.TopCategory.MapApiDataToTopCategorySectionHeaderAssessibilityLabel(x.Percentage)
                }).ToListOrEmpty();

            var ds = new ListDataSource<AssetTopCategory>();
            ds.SetData(assetTopCategories);
            return ds;
        }


        /// <summary>
        /// The quarter and month tabs are built separately from PastPerformance entries, filtered
        /// by time frame and ordered by the value of their Type enum. Each tab then appends the
        /// section outro to its last non-divider item, because every entry ends in a divider. A
        /// time frame with no entries gives an empty tab.
        /// </summary>
        private static IFundDetailsListItem MapPerformanceData(IPlanFund apiData)
        {
            var performanceData = new PerformanceData();
            var quarterItems = apiData.PastPerformance.Where(x => x.TimeFrame == PerformanceTimeFrame.Quarter)
                .OrderBy(x => x.Type);
            if (quarterItems != null)
            {
                var tabItems = new List<PerformanceData.IPerformanceItem>();

                foreach (var dataItem in quarterItems)
                {
                    tabItems.AddRange(MapPerformanceItems(dataItem, apiData.InceptionDate, apiData.FundPerformanceClass, apiData.Type));
                }

                tabItems.LastOrDefault(x => !(x is PerformanceData.PerformanceDivider))?.SetAdditionalAccessibilityLabel(AccessibilityStrings.InvestmentDetail_PerformanceSection_Outro);
                performanceData.QuarterPerformanceItems = tabItems;

            }

            var monthItems = apiData.PastPerformance.Where(x => x.TimeFrame == PerformanceTimeFrame.Month)
                .OrderBy(x => x.Type);

            if (monthItems != null)
            {
                var tabItems = new List<PerformanceData.IPerformanceItem>();

                foreach (var dataItem in monthItems)
                {
                    tabItems.AddRange(MapPerformanceItems(dataItem, apiData.InceptionDate, apiData.FundPerformanceClass, apiData.Type));
                }

                tabItems.LastOrDefault(x => !(x is PerformanceData.PerformanceDivider))?.SetAdditionalAccessibilityLabel(AccessibilityStrings.InvestmentDetail_PerformanceSection_Outro);
                performanceData.MonthPerformanceItems = tabItems;
            }

            return performanceData;
        }

        /// <summary>
        /// Maps one performance entry. A Market entry gets a title only for Standard funds, a Nav
        /// entry gets a title with a spoken label, and any other type gets percent rows without a
        /// title. A monthly Nav entry of a Standard fund yields 10 items: a title, 1-month, six
        /// common periods, since inception and a divider. A money market fund adds a divider and
        /// the 7-day yield, for 12 items.
        /// </summary>
        private static IEnumerable<PerformanceData.IPerformanceItem> MapPerformanceItems(PerformanceDetail data,
            DateTime? inceptionDate,
            FundPerformanceClass fundPerformanceClass,
            FundType fundType)
        {
            var performanceItems = new List<PerformanceData.IPerformanceItem>();

            //Month, Quarter time frame
            //Total Return nav
            //Market/Company Stock Price
            switch (data.Type)
            {
                case PerformanceType.Market:
                    // For any class other than Standard, a Market entry returns an empty list, so
                    // it adds no rows at all, not even percents.
                    if (fundPerformanceClass != FundPerformanceClass.Standard) return performanceItems;
                    performanceItems.Add(new PerformanceData.PerformanceTitle
                    {
                        Title = LocalizedStrings.FundDetails_Performance_Market,
                        AsOfDate = string.Format(LocalizedStrings.FundDetails_Performance_TotalReturndsNav_AsOf, data.AsOfDate.ToEstString())
                    });
                    break;
                case PerformanceType.Nav:
                    performanceItems.Add(new PerformanceData.PerformanceTitle
                    {
                        Title = LocalizedStrings.FundDetails_Performance_TotalReturnsNav,
                        AccessibilityLabel = string.Format(AccessibilityStrings.InvestmentDetail_NavTotalReturns, data.AsOfDate.ToEstString()),
                        AsOfDate = string.Format(LocalizedStrings.FundDetails_Performance_TotalReturndsNav_AsOf, data.AsOfDate.ToEstString())
                    });
                    break;

            }


            //From Month time Frame
            if (data.TimeFrame == PerformanceTimeFrame.Month)
            {
                // Only month entries carry a one-month row; quarter entries start at three months.
                performanceItems.Add(new PerformanceData.PerformancePercent
                {
                    Title = LocalizedStrings.FundDetails_Performance_Past1Month,
                    Percent = data.OneMonthPercentage.GetStyleablePercentOrNA(2),
                    AccessibilityLabel = MapAccessibilityLabelForRow(LocalizedStrings.FundDetails_Performance_Past1Month, data.OneMonthPercentage.GetStyleablePercentOrNotAvailable(2).String)
                });
            }

            //From Common Time Frame
            performanceItems.Add(new PerformanceData.PerformancePercent
            {
                Title = LocalizedStrings.FundDetails_Performance_Past3Months,
                Percent = data.ThreeMonthsPercentage.GetStyleablePercentOrNA(2),
                AccessibilityLabel = MapAccessibilityLabelForRow(LocalizedStrings.FundDetails_Performance_Past3Months, data.ThreeMonthsPercentage.GetStyleablePercentOrNotAvailable(2).String)
            });

            performanceItems.Add(new PerformanceData.PerformancePercent
            {
                Title = LocalizedStrings.FundDetails_Performance_YTD,
                Percent = data.YearToDatePercentage.GetStyleablePercentOrNA(2),
                AccessibilityLabel = MapAccessibilityLabelForRow(LocalizedStrings.FundDetails_Performance_YTD, data.YearToDatePercentage.GetStyleablePercentOrNotAvailable(2).String)
            });

            performanceItems.Add(new PerformanceData.PerformancePercent
            {
                Title = LocalizedStrings.FundDetails_Performance_Past12Months,
                Percent = data.OneYearPercentage.GetStyleablePercentOrNA(2),
                AccessibilityLabel = MapAccessibilityLabelForRow(LocalizedStrings.FundDetails_Performance_Past12Months, data.OneYearPercentage.GetStyleablePercentOrNotAvailable(2).String)
            });

            performanceItems.Add(new PerformanceData.PerformancePercent
            {
                Title = LocalizedStrings.FundDetails_Performance_Past3Years,
                Percent = data.ThreeYearsPercentage.GetStyleablePercentOrNA(2),
                AccessibilityLabel = MapAccessibilityLabelForRow(LocalizedStrings.FundDetails_Performance_Past3Years, data.ThreeYearsPercentage.GetStyleablePercentOrNotAvailable(2).String)
            });

            performanceItems.Add(new PerformanceData.PerformancePercent
            {
                Title = LocalizedStrings.FundDetails_Performance_Past5Years,
                Percent = data.FiveYearsPercentage.GetStyleablePercentOrNA(2),
                AccessibilityLabel = MapAccessibilityLabelForRow(LocalizedStrings.FundDetails_Performance_Past5Years, data.FiveYearsPercentage.GetStyleablePercentOrNotAvailable(2).String)
            });

            performanceItems.Add(new PerformanceData.PerformancePercent
            {
                Title = LocalizedStrings.FundDetails_Performance_Past10Years,
                Percent = data.TenYearsPercentage.GetStyleablePercentOrNA(2),
                AccessibilityLabel = MapAccessibilityLabelForRow(LocalizedStrings.FundDetails_Performance_Past10Years, data.TenYearsPercentage.GetStyleablePercentOrNotAvailable(2).String)
            });
            // Since inception is dated by the fund's inception date, not by this entry's as-of
            // date.
            performanceItems.Add(MapSinceInceptionPerformanceItem(data.SinceInceptionPercentage, inceptionDate));

            //7DayYield
            if (fundPerformanceClass == FundPerformanceClass.Moneymarket)
            {
                //Need this here to handle the Spacing
                performanceItems.Add(new PerformanceData.PerformanceDivider());
                // Money market funds also get the 7-day yield, dated by its own as-of date.
                performanceItems.Add(MapSevenDayYieldPerformanceItem(data.SevenDayYieldPercentage, data.SevenDayYieldAsOfDate));

            }

            // The trailing divider separates this entry from the next one in the tab, which is why
            // the outro label skips dividers.
            performanceItems.Add(new PerformanceData.PerformanceDivider());

            return performanceItems;
        }
        /// <summary>
        /// Falls back to the no-date title when either value is missing. For example, with an
        /// inception date set but a null percent, the no-date title is used and the percent shows
        /// its not-available text.
        /// </summary>
        private static PerformanceData.PerformancePercent MapSinceInceptionPerformanceItem(decimal? percent, DateTime? date)
        {
            var hasNoDateOrPercent = !date.HasValue || !percent.HasValue;
            var dateString = date.HasValue ? date.ToEstString() : string.Empty;
            var title = hasNoDateOrPercent ? LocalizedStrings.FundDetails_Performance_SinceInception_NoDate : string.Format(LocalizedStrings.FundDetails_Performance_SinceInceptionDate, dateString);
            var styleableString = percent.GetStyleablePercentOrNotAvailable(2);
            var accessibilityLabel = hasNoDateOrPercent ?
                string.Format(AccessibilityStrings.InvestmentDetail_Performance_SinceInception_NoDate, styleableString.String) :
                string.Format(AccessibilityStrings.InvestmentDetail_Performance_SinceInceptionDate, dateString, styleableString.String);
            return new PerformanceData.PerformancePercent()
            {
                Title = title,
                Percent = percent.GetStyleablePercentOrNA(2),
                AccessibilityLabel = accessibilityLabel
            };
        }
        /// <summary>
        /// Same rule as since inception: a missing as-of date or a missing percent selects the
        /// no-date title and the no-date spoken label.
        /// </summary>
        private static PerformanceData.PerformancePercent MapSevenDayYieldPerformanceItem(decimal? percent, DateTime? asOfDate)
        {
            var hasNoDateOrPercent = !asOfDate.HasValue || !percent.HasValue;
            var title = hasNoDateOrPercent ? LocalizedStrings.FundDetails_Performance_7DayYield_NoDate : string.Format(LocalizedStrings.FundDetails_Performance_7DayYield, asOfDate.ToEstString());
            var styleableString = percent.GetStyleablePercentOrNotAvailable(2);
            var accessibilityLabel = hasNoDateOrPercent ?
                string.Format(AccessibilityStrings.InvestmentDetail_Performance_7DayYield_NoDate, styleableString.String) :
                string.Format(AccessibilityStrings.InvestmentDetail_Performance_7DayYield, asOfDate.ToEstString(), styleableString.String);
            return new PerformanceData.PerformancePercent()
            {
                Title = title,
                Percent = percent.GetStyleablePercentOrNA(2),
                AccessibilityLabel = accessibilityLabel
            };
        }
        /// <summary>
        /// Maps the rating enum to a star count from 1 to 5. Norating, and any value not listed,
        /// gives null.
        /// </summary>
        private static int? MapMorningStarRating(MorningstarRating morningstarRating)
        {
            switch (morningstarRating)
            {
                case MorningstarRating.Fivestar:
                    return 5;
                case MorningstarRating.Fourstar:
                    return 4;
                case MorningstarRating.Threestar:
                    return 3;
                case MorningstarRating.Twostar:
                    return 2;
                case MorningstarRating.Onestar:
                    return 1;
                case MorningstarRating.Norating:
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Ignores the exception and always returns the generic processing-error message with an OK
        /// button.
        /// </summary>
        private AlertViewData MapExceptionToAlertViewData(Exception exception)
        {
            return new AlertViewData
            {
                Message = LocalizedStrings.Error_Processing_Request_Message,
                PrimaryButtonText = LocalizedStrings.OK
            };
        }

        /// <summary>
        /// Builds "title benchmark" and emphasizes only the title part. With a 9-character title,
        /// the range starts at 0 and covers those 9 characters, leaving the space and the benchmark
        /// plain.
        /// </summary>
        private static StyleableString BenchmarkStyleableString(string benchmark)
        {
            if (string.IsNullOrEmpty(benchmark))
            {
                benchmark = LocalizedStrings.FundDetails_Benchmark_Unavailable;
            }
            return (BenchmarkTitle + " " + benchmark).ToStyleableString().SetStyleForRange((0, BenchmarkTitle.Length), StyleableString.Styles.EmphasizedText);
        }

        /// <summary>
        /// Ownership rests only on the share count: null or zero shares mean NotOwned, so the empty
        /// fallback overview from GetFundData is always NotOwned.
        /// </summary>
        private static FundName.FundOwnershipType DetermineOwnershipStatus(FundOverview fundOverview)
        {
            return (fundOverview.Fund.Shares != null && fundOverview.Fund.Shares > 0m) ? FundName.FundOwnershipType.Owned : FundName.FundOwnershipType.NotOwned;
        }

        /// <summary>
        /// Fills the generic row template with a label and a value so each percent row has a
        /// uniform spoken form.
        /// </summary>
        private static string MapAccessibilityLabelForRow(string label, string value)
        {
            return string.Format(AccessibilityStrings.InvestmentDetail_TableRow_Generic, label, value);
        }


        /// <summary>
        /// This view model reads only Fund. GetFundData builds one with a new empty Fund when the
        /// fund has no allocation entry, so the fallback's Fund is non-null.
        /// </summary>
        public class FundOverview
        {
            public Fund Fund;
            public string TopCategory;
            public AssetTopCategory.Color TopCategoryColor;
            public string SubCategory;
        }
    }
}
