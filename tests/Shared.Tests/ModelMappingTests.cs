/*
 * Checks that investment and asset-allocation JSON deserializes through Newtonsoft.Json into
 * response models and maps into app models. The shared Json fixture holds one plan with three top
 * categories, and ParsePlan turns it into a single app-model plan. The tests cover plan fields,
 * category and subcategory order, fund details, how null or unrecognised enum values map, an empty
 * data payload, and fund lookup through SelectFund over an observable plan.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Shared.Resources.Localization;
using Shared.Source.App.AssetAllocation;
using Shared.Source.GraphQL.AppModels;
using Xunit;
using static Shared.Source.GraphQL.AppModels.AllInvestmentsModel;
using Api = Shared.Source.GraphQL.ResponseModels.AllInvestmentsResponse;
using AllocationsApi = Shared.Source.GraphQL.ResponseModels.AssetAllocationsResponse;

namespace Shared.Tests
{
	public class ModelMappingTests
	{
		/// <summary>
		/// One plan as the API sends it: s1, s2 (STOCK), b1, b2, b3 with a blank name (BOND), c1 (CAPITAL_PRESERVATION).
		/// </summary>
		internal const string Json = @"{""data"":{""plans"":{""nodes"":[{""iId"":7,""investmentOptions"":{
			""availableInvestmentsPerformanceDisclaimers"":[""Past performance""],
			""availableInvestmentsByTopCategories"":[
			{""assetTopCategory"":""STOCK"",""investmentsBySubCategories"":[
				{""assetSubCategory"":""US_STOCK"",""investments"":[
					{""id"":""s1"",""name"":""US Stock Index"",""expenseRatio"":0.04,""inceptionDate"":""2010-01-04T00:00:00Z"",
					 ""morningstarRating"":""FIVE_STAR"",""type"":""CORE"",
					 ""performance"":{""asOfDate"":""2024-03-31T00:00:00Z"",""yearToDatePercentage"":10.5,""tenYearsPercentage"":12.25}},
					{""id"":""s2"",""name"":""Growth Fund"",""morningstarRating"":""THREE_STAR"",""type"":""CORE"",""performance"":{}}]},
				{""assetSubCategory"":""TARGET_DATE"",""investments"":[
					{""id"":""s3"",""name"":""Mystery Fund"",""morningstarRating"":null,""type"":""SUBFUND"",""performance"":{}}]}]},
			{""assetTopCategory"":""BOND"",""investmentsBySubCategories"":[
				{""assetSubCategory"":""US_BOND"",""investments"":[
					{""id"":""b1"",""name"":""US Bond Index"",""morningstarRating"":""NO_RATING"",""type"":""CORE"",""performance"":{}},
					{""id"":""b2"",""name"":""Global Bond"",""morningstarRating"":""ONE_STAR"",""type"":""CORE"",""performance"":{}},
					{""id"":""b3"",""name"":"" "",""morningstarRating"":""FOUR_STAR"",""type"":""CORE"",""performance"":{}}]}]},
			{""assetTopCategory"":""CAPITAL_PRESERVATION"",""investmentsBySubCategories"":[
				{""assetSubCategory"":""STABLE_VALUE"",""investments"":[
					{""id"":""c1"",""name"":""Stable Value"",""morningstarRating"":""TWO_STAR"",""type"":""PENDING_FUND"",""performance"":{}}]}]}
			]}}]}}}";

		/// <summary>
		/// Single throws if the mapping yields no plan or more than one, so a mapping that drops or
		/// duplicates the plan node fails here.
		/// </summary>
		internal static Plan ParsePlan() =>
			AllInvestmentsModel.FromApiData(JsonConvert.DeserializeObject<Api.AllInvestmentsResponse>(Json)).Plans.Single();

		[Fact]
		public void FromApiDataMapsPlanCategoriesAndFunds()
		{
			var plan = ParsePlan();

			Assert.Equal(7, plan.IId);
			Assert.Equal(new[] { "Past performance" }, plan.AvailableInvestmentsPerformanceDisclaimers);
			// The expected order is the fixture's order, so the mapping must keep the API's
			// category order and must not sort.
			Assert.Equal(new[] { AssetTopCategory.Stock, AssetTopCategory.Bond, AssetTopCategory.Capitalpreservation },
				plan.CurrentInvestments.Select(x => x.AssetTopCategory));
			Assert.Equal(new[] { SubAssetCategory.Usstock, SubAssetCategory.Targetdate },
				plan.CurrentInvestments[0].InvestmentsBySubCategories.Select(x => x.AssetSubCategory));
			var fund = plan.CurrentInvestments[0].InvestmentsBySubCategories[0].Investments[0];
			// The tuple compares all three fields at once; 0.04 in the JSON must arrive as exactly
			// 0.04m.
			Assert.Equal(("s1", "US Stock Index", 0.04m), (fund.Id, fund.Name, fund.ExpenseRatio));
			// DateTime equality compares ticks and ignores Kind, so the JSON's UTC midnight
			// matches here only if the time is not shifted to local time.
			Assert.Equal(new DateTime(2010, 1, 4), fund.InceptionDate);
			Assert.Equal((MorningstarRating?)MorningstarRating.Fivestar, fund.MorningstarRating);
			Assert.Equal((FundType?)FundType.Core, fund.Type);
			// One-year performance is absent from the JSON, so it must stay null rather than
			// default to zero.
			Assert.Equal((new DateTime(2024, 3, 31), 10.5m, 12.25m, (decimal?)null),
				(fund.Performance.AsOfDate, fund.Performance.YearToDatePercentage, fund.Performance.TenYearsPercentage, fund.Performance.OneYearPercentage));
			// A null rating from the API becomes Unknown in the app model.
			Assert.Equal((MorningstarRating?)MorningstarRating.Unknown,
				plan.CurrentInvestments[0].InvestmentsBySubCategories[1].Investments[0].MorningstarRating);
			// c1 sits in the third top category, which checks that PENDING_FUND maps to
			// Pendingfund.
			Assert.Equal((FundType?)FundType.Pendingfund, plan.CurrentInvestments[2].InvestmentsBySubCategories[0].Investments[0].Type);
		}

		[Fact]
		public void SelectFund_TopCategoryWithoutAValue_ReadsAsOther()
		{
			// The top category is null while its subcategory and fund are present.
			var json = @"{""data"":{""plans"":{""nodes"":[{""iId"":7,""currentInvestments"":[{""category"":null,""balance"":1,
				""subCategories"":[{""category"":""COMPANY_STOCK"",""funds"":[{""id"":""k1"",""name"":""Company Stock""}]}]}]}]}}}";
			var plan = AssetAllocationsModel.FromApiData(JsonConvert.DeserializeObject<AllocationsApi.AssetAllocationsResponse>(json)).Plans.Single();

			// Observable.Return emits the plan once and completes, and Wait returns the last
			// value, so SelectFund must emit an overview for k1.
			var overview = Observable.Return(plan).SelectFund("k1").Wait();

			// A top category without a value gets the localised long name for Other.
			Assert.Equal((LocalizedStrings.AssetAllocation_TopCategory_Long_Other, "k1"), (overview.TopCategory, overview.Fund.Id));
		}

		[Fact]
		public void FromApiDataWithoutDataGivesNoPlans()
		{
			// A null data payload gives an empty plan list rather than null or an exception.
			var model = AllInvestmentsModel.FromApiData(JsonConvert.DeserializeObject<Api.AllInvestmentsResponse>(@"{""data"":null}"));

			Assert.Empty(model.Plans);
		}

		[Fact]
		public void UnknownApiValuesReadAsTheMemberTheConverterNames()
		{
			// None of these values is a known member of its enum.
			var json = @"{""assetTopCategory"":""CRYPTO"",""investmentsBySubCategories"":[{""assetSubCategory"":""NFT"",
				""investments"":[{""morningstarRating"":""SIX_STAR"",""type"":""AIRDROP""}]}]}";

			// Only the response type is deserialised here, so these checks exercise the JSON
			// converters on the API enums without any app-model mapping.
			var category = JsonConvert.DeserializeObject<Api.InvestmentsByTopCategory>(json);

			// Each enum has its own fallback member: Other, Unclassified, Unknown and Default in
			// turn.
			Assert.Equal(Api.AssetTopCategory.Other, category.AssetTopCategory);
			Assert.Equal(Api.SubAssetCategory.Unclassified, category.InvestmentsBySubCategories[0].AssetSubCategory);
			Assert.Equal((Api.MorningstarRating?)Api.MorningstarRating.Unknown, category.InvestmentsBySubCategories[0].Investments[0].MorningstarRating);
			Assert.Equal((Api.FundType?)Api.FundType.Default, category.InvestmentsBySubCategories[0].Investments[0].Type);
		}
	}
}
