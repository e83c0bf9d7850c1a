/*
 * Exercises the shared API layer end to end: the repository's dashboard, investment, allocation
 * and fund queries, and UserAccessController's login, token refresh and logout. Every test works
 * against a fresh StandIn that it disposes through using. A test signs in first, then either
 * blocks on an observable with Wait and compares the mapped model values, or captures the failure
 * with ErrorOf and checks its exception type and ErrorType. Several tests change StandIn state
 * between sign-in and query (Configuration, ServerSettings, SecureStore, token lifetime) so the
 * same calls take the network, refresh, logout or maintenance paths.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Shared.Source.Api.Auth;
using Shared.Source.Api.Support;
using Shared.Source.Api.Veldania;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.Session;
using Xunit;
using AA = Shared.Source.GraphQL.AppModels.AssetAllocationsModel;
using AI = Shared.Source.GraphQL.AppModels.AllInvestmentsModel;
using FD = Shared.Source.GraphQL.AppModels.FundDetailsModel;

namespace Shared.Tests
{
	public class ApiTests
	{
		/// <summary>
		/// Both notices are expected word for word on MaintenanceWindowException, whether
		/// maintenance is met at login or on a later query.
		/// </summary>
		private const string MaintenanceEn = "Plan data is unavailable during scheduled maintenance. Please try again later.";
		private const string MaintenanceEs = "Los datos del plan no están disponibles durante el mantenimiento programado. Inténtelo más tarde.";

		/// <summary>
		/// Wait rethrows the observable's error on this thread, and Record.Exception catches and
		/// returns it. When the call succeeds it returns null, so an Assert.IsType around it fails.
		/// </summary>
		private static Exception ErrorOf<T>(IObservable<T> observable) => Record.Exception(() => observable.Wait());

		/// <summary>
		/// Null when nothing is stored, which is how a refused login is shown to leave no token
		/// behind.
		/// </summary>
		private static string AccessToken(StandIn standIn) => standIn.SecureStore.GetString(UserAccessController.AccessTokenSecureStoreKey);

		[Fact]
		public void Dashboard_SignedIn_MapsEveryPlanOfTheAccount()
		{
			using var standIn = new StandIn();
			standIn.SignIn(StandIn.Avery, StandIn.AveryPassword);

			var plans = standIn.Repository.GetDashboardDataObservable().Wait().Plans;

			Assert.Equal(new long[] { 63003, 41001, 52002 }, plans.Select(it => it.IId));
			Assert.Equal(new[] { true, false, false }, plans.Select(it => it.PlanIsInConversion));
			Assert.Equal(new[] { false, true, false }, plans.Select(it => it.ShouldShowRetirementOutlook));
			Assert.Equal(DashboardModel.BrandIdentifier.Mutual, plans[2].BrandIdentifier);
			Assert.StartsWith("<p>Investment options are offered", plans[2].FundDisclaimer);
			// With no plan passed to SignIn, the selected plan is 41001: the first plan above
			// whose PlanIsInConversion is false, since 63003 ahead of it is in conversion.
			Assert.Equal(41001, standIn.Repository.GetSelectedPlanIid());
		}

		[Fact]
		public void Dashboard_KeptUntilInvalidated()
		{
			using var standIn = new StandIn();
			standIn.SignIn(StandIn.Avery, StandIn.AveryPassword);
			// The second login switches to StandIn.Jordan's account, yet the next dashboard read
			// still returns the first account's three plans. Only after
			// InvalidateDashboardResponse does it return Jordan's single plan 52002.
			standIn.UserAccess.Login(StandIn.Jordan, StandIn.JordanPassword).Wait();

			Assert.Equal(3, standIn.Repository.GetDashboardDataObservable().Wait().Plans.Count);
			standIn.Repository.InvalidateDashboardResponse();
			Assert.Equal(52002, Assert.Single(standIn.Repository.GetDashboardDataObservable().Wait().Plans).IId);
		}

		[Fact]
		public void AllInvestments_SelectedPlan_MapsItsLineup()
		{
			using var standIn = new StandIn();
			// The third SignIn argument chooses plan 52002, which the plan-scoped queries below
			// read.
			standIn.SignIn(StandIn.Avery, StandIn.AveryPassword, 52002);

			var plan = standIn.Repository.GetAllInvestmentsObservable().Wait();

			Assert.Equal(52002, plan.IId);
			Assert.Equal(new[] { "Past performance does not guarantee future results." }, plan.AvailableInvestmentsPerformanceDisclaimers);
			Assert.Equal(new[] { AI.AssetTopCategory.Balanced, AI.AssetTopCategory.Stock, AI.AssetTopCategory.Bond, AI.AssetTopCategory.Capitalpreservation, AI.AssetTopCategory.Other },
				plan.CurrentInvestments.Select(it => it.AssetTopCategory));
			// Flattens top categories, then sub-categories, then funds, keeping the response
			// order. F02 is absent from this lineup, which the fund-outside-the-plan case relies
			// on.
			var funds = plan.CurrentInvestments.SelectMany(it => it.InvestmentsBySubCategories).SelectMany(it => it.Investments).ToList();
			Assert.Equal(new[] { "F01", "F03", "F05", "F06", "F09", "F10", "F12", "F15" }, funds.Select(it => it.Id));
			var index = funds[1];
			Assert.Equal((AI.MorningstarRating.Fivestar, 0.04m, new DateTime(1992, 4, 27)), (index.MorningstarRating, index.ExpenseRatio, index.InceptionDate));
			Assert.Equal((15.12m, 15.90m, 10.21m), (index.Performance.OneYearPercentage, index.Performance.FiveYearsPercentage, index.Performance.SinceInceptionPercentage));
		}

		[Fact]
		public void AssetAllocations_SelectedPlan_MapsItsHoldings()
		{
			using var standIn = new StandIn();
			standIn.SignIn(StandIn.Avery, StandIn.AveryPassword, 52002);

			var plan = standIn.Repository.GetAssetAllocations().Wait();

			var category = Assert.Single(plan.CurrentInvestments);
			Assert.Equal((AA.AssetTopCategory.Balanced, 1m), (category.Category, category.Balance));
			var fund = Assert.Single(Assert.Single(category.SubCategories).Funds);
			Assert.Equal(("F01", 3000m, 1m, 123.1527m, AA.FundType.Core), (fund.Id, fund.Balance, fund.Percentage, fund.Shares, fund.Type));
			Assert.Equal(new DateTime(2025, 6, 30), fund.PriceDate);
		}

		[Fact]
		public void FundDetails_FundOfTheSelectedPlan_MapsIt()
		{
			using var standIn = new StandIn();
			standIn.SignIn(StandIn.Avery, StandIn.AveryPassword, 52002);

			// IsType checks that the value is a PlanFund and returns it typed for the field reads
			// below.
			var fund = Assert.IsType<FD.PlanFund>(standIn.Repository.GetFundDetailsObservable("F03").Wait());

			Assert.Equal(("BMIAX", "Broad Market Index Fund", 142.18m, FD.MorningstarRating.Fivestar), (fund.Ticker, fund.Name, fund.Price, fund.MorningstarRating));
			// Performance entries keep the response order, so index 2 is the second Nav entry.
			Assert.Equal(new[] { FD.PerformanceType.Nav, FD.PerformanceType.Market, FD.PerformanceType.Nav }, fund.PastPerformance.Select(it => it.Type));
			Assert.Equal(2.21m, fund.PastPerformance[2].OneMonthPercentage);
		}

		[Fact]
		public void FundDetails_FundOutsideTheSelectedPlan_UnexpectedResponse()
		{
			using var standIn = new StandIn();
			standIn.SignIn(StandIn.Avery, StandIn.AveryPassword, 52002);

			// F02 is not in plan 52002's lineup, and the failure surfaces as a NetworkException of
			// type UnexpectedResponse rather than an AuthException.
			var error = Assert.IsType<NetworkException>(ErrorOf(standIn.Repository.GetFundDetailsObservable("F02")));

			Assert.Equal(NetworkException.ExceptionType.UnexpectedResponse, error.ErrorType);
		}

		[Theory]
		[InlineData(StandIn.Avery, "Harbor#2024", AuthException.ExceptionType.InvalidUsernameOrPassword)]
		[InlineData(StandIn.Casey, StandIn.CaseyPassword, AuthException.ExceptionType.AccountLocked)]
		[InlineData(StandIn.Riley, StandIn.RileyPassword, AuthException.ExceptionType.PlanNotAvailable)]
		public void Login_Refused_ThrowsItsAuthExceptionType(string username, string password, AuthException.ExceptionType expected)
		{
			using var standIn = new StandIn();

			var error = Assert.IsType<AuthException>(ErrorOf(standIn.UserAccess.Login(username, password)));

			Assert.Equal(expected, error.ErrorType);
			// Every refusal, whatever its type, must leave no access token in the secure store.
			Assert.Null(AccessToken(standIn));
		}

		[Fact]
		public void Login_RememberMe_KeepsTheUsernameWhileOn()
		{
			using var standIn = new StandIn();
			// The flag takes effect at login. When it is on, the login stores the username under
			// that key; when it is off, the next login removes it. Each flag change must therefore
			// come before the Login it is meant to affect.
			standIn.UserAccess.SetShouldRememberUsername(true);
			standIn.UserAccess.Login(StandIn.Jordan, StandIn.JordanPassword).Wait();
			Assert.Equal(StandIn.Jordan, standIn.SecureStore.GetString("UsernameSecureStoreKey"));

			standIn.UserAccess.SetShouldRememberUsername(false);
			standIn.UserAccess.Login(StandIn.Jordan, StandIn.JordanPassword).Wait();
			Assert.Null(standIn.SecureStore.GetString("UsernameSecureStoreKey"));
		}

		[Fact]
		public void Query_NoServerListening_NoNetworkConnection()
		{
			using var standIn = new StandIn();
			standIn.SignIn(StandIn.Jordan, StandIn.JordanPassword);
			// Binding to port 0 lets the OS pick a free port, and stopping the listener at once
			// leaves a loopback port that nothing listens on, so the connection is refused.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			// Changed only after SignIn has returned, so only the query below is sent to the
			// closed port; it maps to NoNetworkConnection.
			standIn.Configuration["ApiUrl"] = $"http://127.0.0.1:{port}/graphql";

			var error = Assert.IsType<NetworkException>(ErrorOf(standIn.Repository.GetAllInvestmentsObservable()));

			Assert.Equal(NetworkException.ExceptionType.NoNetworkConnection, error.ErrorType);
		}

		[Fact]
		public void Query_ExpiredAccessToken_RefreshedAndRetried()
		{
			// The argument cuts the access-token lifetime to one second, and sleeping 1100 ms lets
			// the token stored by SignIn expire before the query.
			using var standIn = new StandIn("--AccessTokenSeconds=1");
			standIn.SignIn(StandIn.Jordan, StandIn.JordanPassword);
			var expired = AccessToken(standIn);
			Thread.Sleep(1100);

			Assert.Equal(52002, standIn.Repository.GetAllInvestmentsObservable().Wait().IId);
			// The query still returns plan 52002 and the stored token has changed, showing the
			// expired token was refreshed and the query rerun.
			Assert.NotEqual(expired, AccessToken(standIn));
		}

		[Fact]
		public void ExecuteWithRefreshAndRetry_StillRefused_RefreshesOnlyOnce()
		{
			using var standIn = new StandIn();
			standIn.UserAccess.Login(StandIn.Jordan, StandIn.JordanPassword).Wait();
			// Counts the calls of the delegate, which fails with NotAuthenticated every time.
			var runs = 0;

			var error = ErrorOf(standIn.UserAccess.ExecuteWithRefreshAndRetry(() =>
			{
				runs++;
				return Task.FromException<int>(new AuthException(AuthException.ExceptionType.NotAuthenticated));
			}));

			// Two runs: the first one, then a single retry after the refresh. The retry's failure
			// is returned instead of starting another refresh.
			Assert.Equal(2, runs);
			Assert.Equal(AuthException.ExceptionType.NotAuthenticated, Assert.IsType<AuthException>(error).ErrorType);
		}

		[Fact]
		public void Query_RefreshRefused_LogsOutWithRefreshError()
		{
			using var standIn = new StandIn();
			standIn.SignIn(StandIn.Jordan, StandIn.JordanPassword);
			// Clearing the store removes the refresh token SignIn saved, so the refresh the query
			// attempts is refused.
			standIn.SecureStore.Values.Clear();
			LogoutReason? reason = null;
			// Subscribed before the query so the logout raised while it runs is recorded.
			standIn.UserAccess.UserHasBeenLoggedOutEvent.Subscribe(it => reason = it);

			var error = Assert.IsType<AuthException>(ErrorOf(standIn.Repository.GetAssetAllocations()));

			Assert.Equal(AuthException.ExceptionType.InvalidRefreshToken, error.ErrorType);
			Assert.Equal(LogoutReason.RefreshError, reason);
		}

		[Fact]
		public void Login_AccountUnderMaintenance_ThrowsTheNotice()
		{
			using var standIn = new StandIn();

			// Here the maintenance notice is met at login itself, before any query.
			var error = Assert.IsType<MaintenanceWindowException>(ErrorOf(standIn.UserAccess.Login(StandIn.Sam, StandIn.SamPassword)));

			Assert.Equal((MaintenanceEn, MaintenanceEs), (error.MessageEn, error.MessageEs));
		}

		[Fact]
		public void Query_DuringMaintenance_ThrowsTheNotice()
		{
			using var standIn = new StandIn();
			standIn.SignIn(StandIn.Jordan, StandIn.JordanPassword);
			// Set after sign-in, so the login succeeds and only the fund query meets maintenance.
			standIn.ServerSettings["Maintenance"] = "true";

			var error = Assert.IsType<MaintenanceWindowException>(ErrorOf(standIn.Repository.GetFundDetailsObservable("F03")));

			Assert.Equal((MaintenanceEn, MaintenanceEs), (error.MessageEn, error.MessageEs));
		}
	}
}
