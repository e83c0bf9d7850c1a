// Stand-in of the plan-data API and sign-in service: answers the app's client on loopback from data.json.
//
// Protocol (all bodies JSON, UTF-8; enum values are the member names of the app's enums, e.g. "Capitalpreservation"):
//
// POST /auth/token    {"username": "...", "password": "..."}
// POST /auth/refresh  {"refreshToken": "..."}
//   200 {"accessToken": "...", "refreshToken": "...", "tokenType": "Bearer", "expiresIn": <seconds>}
//       (refresh answers a new access token and the same refresh token)
//   refusals: {"error": CODE, "message": "..."}, CODE being a member name of AuthException.ExceptionType:
//     401 InvalidUsernameOrPassword   unknown username or wrong password (sign-in)
//     401 InvalidRefreshToken         refresh token unknown to this run of the server (refresh)
//     403 AccountLocked               the account is locked
//     403 PlanNotAvailable            the account's plan is not available
//     503 MaintenanceWindow           also carries "messageEn" and "messageEs"
//
// POST /graphql  {"query": "query NAME(...) {...}", "variables": {...}, "operationName": "NAME"}
//   header Authorization: Bearer <accessToken>; NAME (from operationName, else the query's name, case ignored) picks
//   the answer; the selection set is not read, every answer is complete. 200 {"data": {"plans": {"nodes": [...]}}},
//   in the shape of the app's GraphQL/ResponseModels/<NAME>Response classes:
//     dashboard                    every plan of the account (iId, planIsInConversion, brandIdentifier, dashboardCards, fundDisclaimer)
//     allInvestments(planId)       the plan's funds by top and sub-category, with ratings and performance summaries
//     assetAllocations(planId)     the account's holdings by top and sub-category, with balances and fractions
//     fundDetails(planId, fundId)  one fund of the plan ("investmentOption")
//   planId is the plan's iId (number or string), fundId a fund's id (e.g. "F03").
//   401 {"error": "TokenExpired" | "NotAuthenticated", "message": "..."}: expired, or missing/unknown access token.
//   200 {"data": null, "errors": [{"message": "...", "extensions": {"code": CODE}}]}, CODE one of
//     PlanNotFound, FundNotFound, UnknownOperation, MaintenanceWindow (extensions also carry messageEn, messageEs).
//
// Maintenance: the setting "maintenance" in data.json or --Maintenance true answers it everywhere; an account with
// status "maintenance" is answered it once its password is right. --AccessTokenSeconds N overrides the token lifetime,
// --DataFile PATH the data file.
using System.Collections.Concurrent;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace VeldaniaServer;

public static partial class Program
{
	public static void Main(string[] args) => Build(args).Run();

	/// <summary>
	/// The server, not yet started; add a URL (e.g. http://127.0.0.1:0) before starting it in-process.
	/// </summary>
	public static WebApplication Build(string[] args, string? dataFile = null)
	{
		var builder = WebApplication.CreateBuilder(args);
		builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
		var config = builder.Configuration;
		var data = PlanData.Load(dataFile ?? config["DataFile"] ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
		var sessions = new Sessions(data, config);

		var app = builder.Build();
		app.MapPost("/auth/token", (SignInRequest body) =>
		{
			if (sessions.InMaintenance(null))
			{
				return sessions.Maintenance();
			}
			var account = data.FindAccount(body.Username);
			return account == null || account.Password != body.Password
				? Refusal(401, "InvalidUsernameOrPassword", "The username or password is incorrect.")
				: sessions.Issue(account, null);
		});
		app.MapPost("/auth/refresh", (RefreshRequest body) =>
		{
			if (sessions.InMaintenance(null))
			{
				return sessions.Maintenance();
			}
			var account = sessions.AccountOfRefreshToken(body.RefreshToken);
			return account == null
				? Refusal(401, "InvalidRefreshToken", "The refresh token is not valid.")
				: sessions.Issue(account, body.RefreshToken);
		});
		app.MapPost("/graphql", (HttpRequest request, GraphQLRequest body) =>
		{
			var (account, refusal) = sessions.Authenticate(request.Headers.Authorization.ToString());
			if (account == null)
			{
				return refusal!;
			}
			if (sessions.InMaintenance(account))
			{
				return Errors("MaintenanceWindow", data.Settings.MaintenanceMessageEn,
					("messageEn", data.Settings.MaintenanceMessageEn), ("messageEs", data.Settings.MaintenanceMessageEs));
			}
			var planId = LongVariable(body.Variables, "planId");
			var fundId = StringVariable(body.Variables, "fundId");
			var answers = new Answers(data, account);
			var operation = OperationName(body);
			return operation.ToLowerInvariant() switch
			{
				"dashboard" => Data(answers.Dashboard())!,
				"allinvestments" => Data(answers.AllInvestments(planId)) ?? PlanNotFound(planId),
				"assetallocations" => Data(answers.AssetAllocations(planId)) ?? PlanNotFound(planId),
				"funddetails" => answers.FundDetails(planId, fundId) is { } fund
					? Data(fund)!
					: answers.AllInvestments(planId) == null
						? PlanNotFound(planId)
						: Errors("FundNotFound", $"No fund {fundId} in plan {planId}."),
				_ => Errors("UnknownOperation", $"Unknown operation '{operation}'."),
			};
		});
		return app;
	}

	public sealed record SignInRequest(string? Username, string? Password);

	public sealed record RefreshRequest(string? RefreshToken);

	public sealed record GraphQLRequest(string? Query, JsonElement? Variables, string? OperationName);

	internal static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
	{
		DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
		Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
	};

	internal static IResult Refusal(int status, string code, string message, params (string Key, string Value)[] more) =>
		Results.Json(more.Aggregate(new Dictionary<string, string> { ["error"] = code, ["message"] = message },
			(all, it) => { all[it.Key] = it.Value; return all; }), Json, statusCode: status);

	private static IResult? Data(object? data) => data == null ? null : Results.Json(new { data }, Json);

	private static IResult Errors(string code, string message, params (string Key, string Value)[] more)
	{
		var extensions = new Dictionary<string, string> { ["code"] = code };
		foreach (var (key, value) in more)
		{
			extensions[key] = value;
		}
		return Results.Json(new { data = (object?)null, errors = new[] { new { message, extensions } } },
			new JsonSerializerOptions(Json) { DefaultIgnoreCondition = JsonIgnoreCondition.Never });
	}

	private static IResult PlanNotFound(long? planId) => Errors("PlanNotFound", $"No plan {planId} for this account.");

	[GeneratedRegex(@"^\s*(?:query|mutation)\s+([_A-Za-z][_0-9A-Za-z]*)")]
	private static partial Regex NamedOperation();

	private static string OperationName(GraphQLRequest body) =>
		!string.IsNullOrWhiteSpace(body.OperationName)
			? body.OperationName
			: NamedOperation().Match(body.Query ?? "") is { Success: true } match ? match.Groups[1].Value : "";

	private static JsonElement? Variable(JsonElement? variables, string name) =>
		variables is { ValueKind: JsonValueKind.Object } v && v.TryGetProperty(name, out var value) ? value : null;

	private static long? LongVariable(JsonElement? variables, string name) => Variable(variables, name) switch
	{
		{ ValueKind: JsonValueKind.Number } n when n.TryGetInt64(out var id) => id,
		{ ValueKind: JsonValueKind.String } s when long.TryParse(s.GetString(), out var id) => id,
		_ => null,
	};

	private static string? StringVariable(JsonElement? variables, string name) => Variable(variables, name) switch
	{
		{ ValueKind: JsonValueKind.String } s => s.GetString(),
		{ ValueKind: JsonValueKind.Number } n => n.GetRawText(),
		_ => null,
	};
}

/// <summary>
/// The tokens handed out during this run: access tokens expire, refresh tokens last until the server stops.
/// </summary>
internal sealed class Sessions(PlanData data, IConfiguration config)
{
	private readonly ConcurrentDictionary<string, (Account Account, DateTimeOffset Expires)> _access = new();
	private readonly ConcurrentDictionary<string, Account> _refresh = new();

	public bool InMaintenance(Account? account) =>
		data.Settings.Maintenance || config.GetValue<bool>("Maintenance") || account?.Status == "maintenance";

	public IResult Maintenance() => Program.Refusal(503, "MaintenanceWindow", data.Settings.MaintenanceMessageEn,
		("messageEn", data.Settings.MaintenanceMessageEn), ("messageEs", data.Settings.MaintenanceMessageEs));

	public Account? AccountOfRefreshToken(string? refreshToken) =>
		refreshToken != null && _refresh.TryGetValue(refreshToken, out var account) ? account : null;

	/// <summary>
	/// Refuses a locked account, one whose plan is not available or one under maintenance; otherwise a new
	/// access token, with a new refresh token unless one is given.
	/// </summary>
	public IResult Issue(Account account, string? refreshToken)
	{
		switch (account.Status)
		{
			case "locked":
				return Program.Refusal(403, "AccountLocked", "The account is locked.");
			case "planNotAvailable":
				return Program.Refusal(403, "PlanNotAvailable", "The plan is not available.");
			case "maintenance":
				return Maintenance();
		}
		var seconds = config.GetValue<int?>("AccessTokenSeconds") ?? data.Settings.AccessTokenSeconds;
		var accessToken = NewToken();
		_access[accessToken] = (account, DateTimeOffset.UtcNow.AddSeconds(seconds));
		refreshToken ??= NewToken();
		_refresh[refreshToken] = account;
		return Results.Json(new { accessToken, refreshToken, tokenType = "Bearer", expiresIn = seconds }, Program.Json);
	}

	public (Account? Account, IResult? Refusal) Authenticate(string authorization)
	{
		const string scheme = "Bearer ";
		var token = authorization.StartsWith(scheme, StringComparison.OrdinalIgnoreCase) ? authorization[scheme.Length..].Trim() : "";
		if (!_access.TryGetValue(token, out var session))
		{
			return (null, Program.Refusal(401, "NotAuthenticated", "Sign in first."));
		}
		return session.Expires <= DateTimeOffset.UtcNow
			? (null, Program.Refusal(401, "TokenExpired", "The access token has expired."))
			: (session.Account, null);
	}

	private static string NewToken() => Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();
}
