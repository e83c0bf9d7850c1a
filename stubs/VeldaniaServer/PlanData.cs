// Stand-in of the plan-data API and sign-in service: the shape of its data file (data.json).
using System.Text.Json;

namespace VeldaniaServer;

public sealed class PlanData
{
	public Settings Settings { get; set; } = new();
	public List<Account> Accounts { get; set; } = [];
	public List<Plan> Plans { get; set; } = [];
	public List<Fund> Funds { get; set; } = [];

	public static PlanData Load(string path)
	{
		var options = new JsonSerializerOptions
		{
			PropertyNameCaseInsensitive = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			AllowTrailingCommas = true,
		};
		return JsonSerializer.Deserialize<PlanData>(File.ReadAllText(path), options)
			?? throw new InvalidDataException($"{path} holds no plan data");
	}

	public Account? FindAccount(string? username) =>
		Accounts.FirstOrDefault(a => string.Equals(a.Username, username?.Trim(), StringComparison.OrdinalIgnoreCase));

	public Plan? FindPlan(long iId) => Plans.FirstOrDefault(p => p.IId == iId);

	public Fund? FindFund(string? id) => Funds.FirstOrDefault(f => f.Id == id);
}

public sealed class Settings
{
	public int AccessTokenSeconds { get; set; } = 900;
	public bool Maintenance { get; set; }
	public string MaintenanceMessageEn { get; set; } = "";
	public string MaintenanceMessageEs { get; set; } = "";
}

/// <summary>
/// Status is "active" (the default), "locked", "planNotAvailable" or "maintenance".
/// </summary>
public sealed class Account
{
	public string Username { get; set; } = "";
	public string Password { get; set; } = "";
	public string Status { get; set; } = "active";
	public List<Membership> Plans { get; set; } = [];
}

/// <summary>
/// The account's place in one plan and what it holds there.
/// </summary>
public sealed class Membership
{
	public long PlanId { get; set; }
	public List<Holding> Holdings { get; set; } = [];
}

public sealed class Holding
{
	public string FundId { get; set; } = "";
	public decimal Balance { get; set; }
}

public sealed class Plan
{
	public long IId { get; set; }
	public string Name { get; set; } = "";
	public string Brand { get; set; } = "Employeemobile";
	public bool InConversion { get; set; }
	public List<string> DashboardCards { get; set; } = [];
	public string? FundDisclaimer { get; set; }
	public List<string> PerformanceDisclaimers { get; set; } = [];
	public List<string> Funds { get; set; } = [];
}

/// <summary>
/// Type, Top, Sub and PerfClass hold member names of the app's FundType, AssetTopCategory,
/// SubAssetCategory and FundPerformanceClass; Rating is 1 to 5 stars, absent when unrated.
/// A model fund lists the funds it is made of (Parts, weights adding up to 1) and its rebalance dates.
/// </summary>
public sealed class Fund
{
	public string Id { get; set; } = "";
	public string? Ticker { get; set; }
	public string Name { get; set; } = "";
	public string Type { get; set; } = "Default";
	public string Top { get; set; } = "Other";
	public string Sub { get; set; } = "Unclassified";
	public int? Rating { get; set; }
	public string? Benchmark { get; set; }
	public string? Description { get; set; }
	public decimal? ExpenseRatio { get; set; }
	public string? Inception { get; set; }
	public string PerfClass { get; set; } = "Standard";
	public decimal? Price { get; set; }
	public string? PriceDate { get; set; }
	public string? ProspectusUrl { get; set; }
	public string? FactSheetUrl { get; set; }
	public string? FundInfoUrl { get; set; }
	public List<string>? Disclaimers { get; set; }
	public List<Performance> Perf { get; set; } = [];
	public List<Part>? Parts { get; set; }
	public Rebalance? Rebalance { get; set; }
}

/// <summary>
/// Returns in percent points (7.5 is 7.5%), for the quarter or month ending AsOf.
/// </summary>
public sealed class Performance
{
	public string Type { get; set; } = "Nav";
	public string Frame { get; set; } = "Quarter";
	public string? AsOf { get; set; }
	public decimal? M1 { get; set; }
	public decimal? M3 { get; set; }
	public decimal? Ytd { get; set; }
	public decimal? Y1 { get; set; }
	public decimal? Y3 { get; set; }
	public decimal? Y5 { get; set; }
	public decimal? Y10 { get; set; }
	public decimal? Si { get; set; }
	public decimal? Yield7 { get; set; }
	public string? Yield7AsOf { get; set; }
	public decimal? High52 { get; set; }
	public decimal? Low52 { get; set; }
}

public sealed class Part
{
	public string FundId { get; set; } = "";
	public decimal Weight { get; set; }
}

public sealed class Rebalance
{
	public string Last { get; set; } = "";
	public string Next { get; set; } = "";
}
