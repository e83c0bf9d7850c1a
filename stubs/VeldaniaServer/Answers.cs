// Stand-in of the plan-data API and sign-in service: the GraphQL answers, computed for the signed-in account.
namespace VeldaniaServer;

/// <summary>
/// Each answer is the "data" object in the shape the app's GraphQL/ResponseModels read. Percentages of a
/// holding or category are fractions of the account's balance in the plan; returns are percent points.
/// </summary>
internal sealed class Answers(PlanData data, Account account)
{
	private static readonly string[] TopCategoryOrder = ["Balanced", "Stock", "Bond", "Capitalpreservation", "Other"];
	private static readonly string[] Stars = ["Norating", "Onestar", "Twostar", "Threestar", "Fourstar", "Fivestar"];

	public object Dashboard() => Nodes(Memberships().Select(it => new
	{
		iId = it.Plan.IId,
		planName = it.Plan.Name,
		brandIdentifier = it.Plan.Brand,
		planIsInConversion = it.Plan.InConversion,
		dashboardCards = it.Plan.DashboardCards,
		fundDisclaimer = it.Plan.FundDisclaimer,
	}));

	public object? AllInvestments(long? planId) => Membership(planId) is var (_, plan) ? Nodes([new
	{
		iId = plan.IId,
		investmentOptions = new
		{
			availableInvestmentsPerformanceDisclaimers = plan.PerformanceDisclaimers,
			availableInvestmentsByTopCategories = ByCategories(plan.Funds.Select(data.FindFund).OfType<Fund>(), f => f,
				(top, subs) => new { assetTopCategory = top, investmentsBySubCategories = subs },
				(sub, funds) => new { assetSubCategory = sub, investments = funds.Select(Investment) }),
		},
	}]) : null;

	public object? AssetAllocations(long? planId)
	{
		if (Membership(planId) is not var (membership, plan))
		{
			return null;
		}
		var total = membership.Holdings.Sum(h => h.Balance);
		var held = membership.Holdings.Select(h => (Holding: h, Fund: data.FindFund(h.FundId)!)).Where(it => it.Fund != null);
		return Nodes([new
		{
			iId = plan.IId,
			currentInvestments = ByCategories(held, it => it.Fund,
				(top, subs) => new { category = top, balance = Fraction(held.Where(it => it.Fund.Top == top).Sum(it => it.Holding.Balance), total), subCategories = subs },
				(sub, holdings) => new { category = sub, funds = holdings.Select(it => HeldFund(it.Fund, it.Holding.Balance, total, false)) }),
		}]);
	}

	public object? FundDetails(long? planId, string? fundId)
	{
		if (Membership(planId) is not var (_, plan) || fundId == null || !plan.Funds.Contains(fundId) || data.FindFund(fundId) is not { } f)
		{
			return null;
		}
		var model = f.Type == "Model";
		return Nodes([new
		{
			iId = plan.IId,
			investmentOption = new
			{
				ticker = f.Ticker,
				name = f.Name,
				type = f.Type,
				assetTopCategory = f.Top,
				subAssetCategory = f.Sub,
				morningstarRating = Stars[f.Rating ?? 0],
				morningstarSecondaryBenchmark = f.Benchmark,
				description = f.Description,
				expenseRatio = f.ExpenseRatio,
				inceptionDate = f.Inception,
				fundPerformanceClass = f.PerfClass,
				dalviTecFundLinkUrl = f.FundInfoUrl,
				prospectusUrl = f.ProspectusUrl,
				factSheetUrl = f.FactSheetUrl,
				disclaimers = f.Disclaimers,
				price = model ? null : f.Price ?? (decimal?)0m,
				priceDate = f.PriceDate,
				pastPerformance = f.Perf.Select(p => new
				{
					type = p.Type,
					timeFrame = p.Frame,
					asOfDate = p.AsOf,
					oneMonthPercentage = p.M1,
					threeMonthsPercentage = p.M3,
					yearToDatePercentage = p.Ytd,
					oneYearPercentage = p.Y1,
					threeYearsPercentage = p.Y3,
					fiveYearsPercentage = p.Y5,
					tenYearsPercentage = p.Y10,
					sinceInceptionPercentage = p.Si,
					sevenDayYieldPercentage = p.Yield7,
					sevenDayYieldAsOfDate = p.Yield7AsOf,
					fiftyTwoWeekHighPrice = p.High52,
					fiftyTwoWeekLowPrice = p.Low52,
				}),
				// The model's mix by top category: the weights of its funds summed per category.
				targetSubFundComposition = f.Parts?
					.Select(part => (Fund: data.FindFund(part.FundId), part.Weight))
					.GroupBy(it => it.Fund?.Top ?? "Other")
					.OrderBy(g => Array.IndexOf(TopCategoryOrder, g.Key))
					.Select(g => new { topCategory = g.Key, percentage = g.Sum(it => it.Weight) }),
				rebalanceDetails = f.Rebalance is { } r
					? new { lastRebalanceDate = r.Last, nextRebalanceDate = r.Next }
					: null,
			},
		}]);
	}

	private static object Nodes(IEnumerable<object> employees) => new { plans = new { nodes = employees } };

	private IEnumerable<(Membership Membership, Plan Plan)> Memberships() =>
		account.Plans.Select(m => (Membership: m, Plan: data.FindPlan(m.PlanId)!)).Where(it => it.Plan != null);

	private (Membership, Plan)? Membership(long? planId) =>
		Memberships().Where(it => it.Plan.IId == planId).Select(it => ((Membership, Plan)?)it).FirstOrDefault();

	/// <summary>
	/// Groups items by their fund's top category (in a fixed order) and then by sub-category (in order of appearance).
	/// </summary>
	private static IEnumerable<object> ByCategories<T>(IEnumerable<T> items, Func<T, Fund> fund,
		Func<string, IEnumerable<object>, object> top, Func<string, IEnumerable<T>, object> sub) =>
		items.GroupBy(it => fund(it).Top)
			.OrderBy(g => Array.IndexOf(TopCategoryOrder, g.Key))
			.Select(g => top(g.Key, g.GroupBy(it => fund(it).Sub).Select(s => sub(s.Key, s)).ToList()));

	private static object Investment(Fund f)
	{
		var summary = f.Perf.FirstOrDefault(p => p.Frame == "Quarter");
		return new
		{
			id = f.Id,
			name = f.Name,
			expenseRatio = f.ExpenseRatio,
			inceptionDate = f.Inception,
			morningstarRating = Stars[f.Rating ?? 0],
			morningstarSecondaryBenchmark = f.Benchmark,
			type = f.Type,
			performance = new
			{
				asOfDate = summary?.AsOf,
				yearToDatePercentage = summary?.Ytd,
				oneYearPercentage = summary?.Y1,
				fiveYearsPercentage = summary?.Y5,
				tenYearsPercentage = summary?.Y10,
				sinceInceptionPercentage = summary?.Si,
			},
		};
	}

	/// <summary>
	/// A holding: a plain fund is held as a Core fund; a model lists its funds as Subfund holdings, each with
	/// its weight's share of the model's balance.
	/// </summary>
	private object HeldFund(Fund f, decimal balance, decimal total, bool inModel) => new
	{
		id = f.Id,
		name = f.Name,
		balance,
		percentage = Fraction(balance, total),
		shares = f.Price > 0 ? Math.Round(balance / f.Price.Value, 4) : (decimal?)null,
		priceDate = f.PriceDate,
		type = inModel ? "Subfund" : f.Type == "Default" ? "Core" : f.Type,
		subFunds = f.Parts?
			.Select(part => (Fund: data.FindFund(part.FundId)!, part.Weight)).Where(it => it.Fund != null)
			.Select(it => HeldFund(it.Fund, Math.Round(balance * it.Weight, 2), total, true)),
	};

	private static decimal Fraction(decimal part, decimal total) => total == 0 ? 0 : Math.Round(part / total, 4);
}
