/*
 * Fetches the member's plan data by posting GraphQL queries through Query. Query adds the stored
 * access token, hands the call to the user access controller's refresh-and-retry wrapper, and
 * turns error answers into exceptions before it deserializes into the response type. The dashboard
 * is the only answer kept: it is mapped to a DashboardModel and held in _dashboard until it is
 * invalidated, which also happens on every logout. The plan queries are not cached, and they pass
 * the selected plan id, so SetSelectedPlanIid must run before they are built.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using Newtonsoft.Json.Linq;
using Shared.Source.Api.Auth;
using Shared.Source.Api.Support;
using Shared.Source.Config;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.GraphQL.ResponseModels.AllInvestmentsResponse;
using Shared.Source.GraphQL.ResponseModels.AssetAllocationsResponse;
using Shared.Source.GraphQL.ResponseModels.DashboardResponse;
using Shared.Source.GraphQL.ResponseModels.FundDetailsResponse;
using Shared.Source.Platform;
using Shared.Source.Session;

namespace Shared.Source.Api.Veldania
{
	/// <summary>
	/// The plan data over HTTP: GraphQL queries posted with the signed-in access token to the API URL
	/// of the settings, their answers mapped into the app models.
	/// </summary>
	public class VeldaniaRepository : IVeldaniaRepository
	{
		/// <summary>
		/// Settings key whose value is the URL that every query is posted to.
		/// </summary>
		private const string ApiUrlKey = "ApiUrl";
		/// <summary>
		/// The extensions code in the first GraphQL error that marks a maintenance notice.
		/// </summary>
		private const string MaintenanceWindowCode = "MaintenanceWindow";

		/// <summary>
		/// Takes no variables and fetches all of the member's plans, so one cached answer serves
		/// whichever plan is selected.
		/// </summary>
		private const string DashboardQuery = "query dashboard { plans { nodes { iId planIsInConversion brandIdentifier dashboardCards fundDisclaimer } } }";
		/// <summary>
		/// Filtered by $planId; investments are grouped by top category, then by subcategory.
		/// </summary>
		private const string AllInvestmentsQuery = "query allInvestments($planId: ID!) { plans(iId: $planId) { nodes { iId investmentOptions { "
			+ "availableInvestmentsPerformanceDisclaimers availableInvestmentsByTopCategories { assetTopCategory investmentsBySubCategories { assetSubCategory "
			+ "investments { id name expenseRatio inceptionDate morningstarRating morningstarSecondaryBenchmark type performance { "
			+ "asOfDate yearToDatePercentage oneYearPercentage fiveYearsPercentage tenYearsPercentage sinceInceptionPercentage } } } } } } } }";
		/// <summary>
		/// Fetches the selected plan's holdings by category and subcategory; a fund can carry one
		/// level of sub-funds with the same fields.
		/// </summary>
		private const string AssetAllocationsQuery = "query assetAllocations($planId: ID!) { plans(iId: $planId) { nodes { iId currentInvestments { "
			+ "category balance subCategories { category funds { id name balance percentage shares priceDate type "
			+ "subFunds { id name balance percentage shares priceDate type } } } } } } }";
		/// <summary>
		/// Needs both the plan id and the fund id, and asks for one investment option of that plan.
		/// </summary>
		private const string FundDetailsQuery = "query fundDetails($planId: ID!, $fundId: ID!) { plans(iId: $planId) { nodes { iId investmentOption(id: $fundId) { "
			+ "ticker name type assetTopCategory subAssetCategory morningstarRating morningstarSecondaryBenchmark description expenseRatio inceptionDate "
			+ "fundPerformanceClass dalviTecFundLinkUrl prospectusUrl factSheetUrl disclaimers price priceDate pastPerformance { type timeFrame asOfDate "
			+ "fiftyTwoWeekHighPrice fiftyTwoWeekLowPrice oneMonthPercentage threeMonthsPercentage yearToDatePercentage oneYearPercentage threeYearsPercentage "
			+ "fiveYearsPercentage tenYearsPercentage sinceInceptionPercentage sevenDayYieldPercentage sevenDayYieldAsOfDate } "
			+ "targetSubFundComposition { topCategory percentage } rebalanceDetails { lastRebalanceDate nextRebalanceDate } } } } }";

		/// <summary>
		/// Shared by all queries of this instance. A call that runs past 30 seconds surfaces from
		/// PostJsonAsync as NetworkException ServerTimeout.
		/// </summary>
		private readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly IAppConfiguration _config;
		private readonly ISecureStore _secureStore;
		private readonly IUserAccessController _userAccess;
		/// <summary>
		/// The cached dashboard; while it is null, the next subscription queries the API.
		/// </summary>
		private DashboardModel _dashboard;
		/// <summary>
		/// Stays 0 until SetSelectedPlanIid is called.
		/// </summary>
		private long _selectedPlanIid;

		public VeldaniaRepository(IAppConfiguration config, ISecureStore secureStore, IUserAccessController userAccess)
		{
			_config = config;
			_secureStore = secureStore;
			_userAccess = userAccess;
			// The next member to sign in must not see the plans of the last one.
			userAccess.UserHasBeenLoggedOutEvent.Subscribe(_ => InvalidateDashboardResponse());
		}

		public IObservable<DashboardModel> GetDashboardDataObservable()
		{
			// Defer checks the cache at subscription time, not when this method is called, so a
			// subscriber that comes after an invalidation gets a fresh query. Do stores the mapped
			// model as it passes through.
			return Observable.Defer(() => _dashboard != null
				? Observable.Return(_dashboard)
				: Query<DashboardResponse>("dashboard", DashboardQuery, null)
					.Select(DashboardModel.FromApiData)
					.Do(it => _dashboard = it));
		}

		public void InvalidateDashboardResponse()
		{
			_dashboard = null;
		}

		public long GetSelectedPlanIid()
		{
			return _selectedPlanIid;
		}

		public void SetSelectedPlanIid(long planIid)
		{
			_selectedPlanIid = planIid;
		}

		public IObservable<AllInvestmentsModel.Plan> GetAllInvestmentsObservable()
		{
			// The plan id is captured when this observable is built, so a later SetSelectedPlanIid
			// does not change it. SelectMany emits each plan of the answer separately, and emits
			// none if the list is empty.
			return Query<AllInvestmentsResponse>("allInvestments", AllInvestmentsQuery, new { planId = _selectedPlanIid })
				.SelectMany(it => AllInvestmentsModel.FromApiData(it).Plans);
		}

		public IObservable<AssetAllocationsModel.Plan> GetAssetAllocations()
		{
			return Query<AssetAllocationsResponse>("assetAllocations", AssetAllocationsQuery, new { planId = _selectedPlanIid })
				.SelectMany(it => AssetAllocationsModel.FromApiData(it).Plans);
		}

		public IObservable<FundDetailsModel.IPlanFund> GetFundDetailsObservable(string fundId)
		{
			// Select yields exactly one fund per answer, unlike the two plan queries above, which
			// flatten plan lists.
			return Query<FundDetailsResponse>("fundDetails", FundDetailsQuery, new { planId = _selectedPlanIid, fundId })
				.Select(it => FundDetailsModel.FromApiData(it).Fund);
		}

		/// <summary>
		/// A refused access token is an AuthException NotAuthenticated (so that it is refreshed), the
		/// maintenance notice a MaintenanceWindowException, any other error an unexpected answer.
		/// </summary>
		private IObservable<T> Query<T>(string operationName, string query, object variables)
		{
			return _userAccess.ExecuteWithRefreshAndRetry(async () =>
			{
				// Read inside the action, so each run of it uses the token stored at that moment,
				// such as one written by a refresh.
				var accessToken = _secureStore.GetString(UserAccessController.AccessTokenSecureStoreKey);
				// The body follows the usual GraphQL-over-HTTP shape of query, variables and
				// operationName; the dashboard query sends null variables.
				var (status, json) = await _httpClient.PostJsonAsync(_config[ApiUrlKey], new { query, variables, operationName }, accessToken);
				// Checked first: a 401 answer becomes AuthException NotAuthenticated, with the
				// message taken from the body's top-level message field.
				if (status == HttpStatusCode.Unauthorized)
					throw new AuthException(AuthException.ExceptionType.NotAuthenticated, json.Value<string>("message"));
				// Only the first GraphQL error is examined.
				var error = json["errors"]?.FirstOrDefault();
				var extensions = error?["extensions"];
				// This check must come before the generic check below, or the maintenance notice
				// would be reported as an unexpected answer.
				if (extensions?.Value<string>("code") == MaintenanceWindowCode)
					throw new MaintenanceWindowException(extensions.Value<string>("messageEn"), extensions.Value<string>("messageEs"));
				// Fails on any status other than 200, on any GraphQL error, or when data is
				// missing or not an object. The message is the error's message or else the numeric
				// status; for example, a 502 with no errors gives "502".
				if (status != HttpStatusCode.OK || error != null || !(json["data"] is JObject))
					throw new NetworkException(NetworkException.ExceptionType.UnexpectedResponse, error?.Value<string>("message") ?? $"{(int)status}");
				// T is read from the whole answer object, data wrapper included, not from the data
				// field alone.
				return json.ToObject<T>();
			});
		}
	}
}
