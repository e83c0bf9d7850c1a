/*
 * Turns a plan's investments into the grouped fund list model and supplies the enum-to-display
 * helpers that list and its filter use. MapApiDataToTopCategoryList drives the flow: it keeps only
 * the selected top categories, then maps each one to a TopCategory. Each TopCategory's
 * subcategories keep only investments that pass both the name-text filter and the Morningstar
 * rating filter. Categories left with no investments are dropped. The rating list that filter
 * checks is built by GetMorningStarFilterRatingsBySelection, so the MorningStarFilter passed in
 * must come from it or hold the same enum values. The remaining methods map categories, ratings
 * and fund types to colors, localized names, analytics names and tap actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Shared.Source.App.AssetAllocation.AllFundsList.Filter;
using static Shared.Source.App.AssetAllocation.List.AssetTopCategory;
using Shared.Source.Util;
using Shared.Source.Util.Extensions;
using static Shared.Source.GraphQL.AppModels.AllInvestmentsModel;
using static Shared.Source.Analytics.EventParameter;
using static Shared.Source.App.AssetAllocation.List.AssetTopCategory.Color;

namespace Shared.Source.App.AssetAllocation.AllFundsList 
{
    public static class AllFundsMapMethods
    {
        public static List<TopCategory> MapApiDataToTopCategoryList(
            Plan? apiData,
            AllFundsListFilter filterSettings,
            Action<AssetTopCategory> headerTapAction,
            Action<Investment?> investmentTappedAction)
        {
            // These four values are read here only for the log line; the per-subcategory mapping
            // reads the same settings again from filterSettings.
            var text = filterSettings.InvestmentNameTextFilter.Text;
            var includeUnrated = filterSettings.SelectedMorningStarFilter.IncludeUnrated;
            var ratingsToInclude = filterSettings.SelectedMorningStarFilter.FilterRatings;
            var selectedCategories = filterSettings.SelectedCategoriesFilter.SelectedCategories;

            LocalLogger.Log(
                nameof(AllFundsMapMethods),
                nameof(MapApiDataToTopCategoryList),
                "START",
                $"filter = {text}, included unrated? {includeUnrated}, " +
                $"filter ratings ? {JsonConvert.SerializeObject(ratingsToInclude)}, " +
                $"selected categories ? {JsonConvert.SerializeObject(selectedCategories)})");

            // A missing plan or one with no top-category groups returns an empty list at once, so
            // callers never receive null.
            if (apiData == null || !apiData.CurrentInvestments.Any())
            {
                LocalLogger.Log(
                    nameof(AllFundsMapMethods),
                    nameof(MapApiDataToTopCategoryList),
                    "END",
                    "No source data available...");

                return new List<TopCategory>();
            }

            // Order matters: the category filter runs first, then mapping applies the name and
            // rating filters inside each subcategory, and only then are categories without
            // investments removed. Example: a selected Bond group whose funds all fail the rating
            // filter is mapped, then dropped here.
            var filteredList = FilterByCategory(apiData, selectedCategories)
                .Select(topCategory => MapApiDataToTopCategory(topCategory, filterSettings, headerTapAction, investmentTappedAction))
                .Where(x => x.HasInvestments)
                .ToListOrEmpty();

            LocalLogger.Log(
                nameof(AllFundsMapMethods),
                nameof(MapApiDataToTopCategoryList),
                "END",
                $"TopCategoryCount = {filteredList.Count()}, " +
                $"Filter = {text}, " +
                $"InvestmentCount = {filteredList.Select(x => x.InvestmentCount).Sum()}");

            // ToList hands the caller a new List instance rather than the one built above.
            return filteredList.ToList();
        }

        /// <summary>
        /// Compares trimmed, lower-cased copies of both strings, so the match ignores case and
        /// surrounding spaces. A null or blank investment name always fails, even when the filter
        /// is empty. An empty filter passes every named investment. Example: name "  Growth Fund "
        /// and filter "GROWTH" become "growth fund" and "growth", and the substring check returns
        /// true.
        /// </summary>
        private static bool ValidateNameMatchesFilter(string investmentName, AllFundsListFilter filterSettings)
        {
            var filterText = filterSettings.InvestmentNameTextFilter.Text;
            var investmentNameTrimmedLowerCased = investmentName?.Trim()?.ToLower() ?? string.Empty;

            if (string.IsNullOrEmpty(investmentNameTrimmedLowerCased))
            {
                return false;
            }

            var filterTextTrimmedLowerCased = filterText?.Trim()?.ToLower() ?? string.Empty;

            if (string.IsNullOrEmpty(filterTextTrimmedLowerCased))
            {
                return true;
            }

            return investmentNameTrimmedLowerCased.Contains(filterTextTrimmedLowerCased);
        }

        /// <summary>
        /// Uses the same name check as the subcategory filter: true when at least one investment in
        /// the mapped category has a name passing the text filter, false for an empty Investments
        /// list.
        /// </summary>
        private static bool ValidateTopCategoryHasInvestmentMatchingFilter(TopCategory topCategory, AllFundsListFilter filterSettings) =>
            topCategory.Investments.Any(
                investment => ValidateNameMatchesFilter(investment?.Name, filterSettings));

        /// <summary>
        /// Keeps a group only when its AssetTopCategory is in the selected list, so an empty
        /// selection yields no groups. Output follows the plan's order, not the selection's, and a
        /// duplicate selection does not duplicate a group.
        /// </summary>
        private static IEnumerable<InvestmentsByTopCategory?> FilterByCategory(
            Plan apiData,
            List<AssetTopCategory> filterTopCategories) =>
            apiData
                .CurrentInvestments
                .Where(
                    topCategory =>
                        filterTopCategories.Contains(topCategory.AssetTopCategory));

        /// <summary>
        /// Null or empty input gives 0. Null entries are skipped before summing each category's
        /// InvestmentCount, so two categories with 3 and 4 investments give 7.
        /// </summary>
        public static int GetInvestmentCount(List<TopCategory> topCategories) =>
            topCategories == null || !topCategories.Any()
                ? 0
                : topCategories.Where(x => x != null)
                    .Select(x => x.InvestmentCount)
                    .Sum();

        /// <summary>
        /// Unlike GetInvestmentCount, null entries in a non-empty list are still counted here.
        /// </summary>
        public static int GetTopCategoryCount(List<TopCategory> topCategories) =>
            topCategories == null || !topCategories.Any()
                ? 0
                : topCategories.Count();

        /// <summary>
        /// Every TopCategory gets the same header tap action. Its color and long name both come
        /// from its AssetTopCategory, so an unmatched category shows as Other.
        /// </summary>
        private static TopCategory MapApiDataToTopCategory(
            InvestmentsByTopCategory topCategory,
            AllFundsListFilter filterSettings,
            Action<AssetTopCategory> headerTapAction,
            Action<Investment?> investmentTappedAction) =>
            new TopCategory
            {
                TapAction = headerTapAction,
                Category = topCategory.AssetTopCategory,
                Name = MapApiDataToTopCategoryLongName(topCategory.AssetTopCategory),
                Color = MapApiDataToTopCategoryColor(topCategory.AssetTopCategory),
                SubCategories = topCategory.InvestmentsBySubCategories
                    .Select(subCategory =>
                        MapApiDataToSubCategory(topCategory,
                            subCategory,
                            filterSettings,
                            investmentTappedAction))
                    .ToListOrEmpty()
            };

        /// <summary>
        /// The name filter runs before the rating filter for each investment, and only survivors
        /// are mapped. The subcategory takes its parent's color so rows match their header, and its
        /// localized name is upper-cased for display.
        /// </summary>
        private static SubCategory MapApiDataToSubCategory(
            InvestmentsByTopCategory topCategory,
            InvestmentsBySubCategory subCategory,
            AllFundsListFilter filterSettings,
            Action<Investment?> investmentTappedAction)
        {
            var ratingsToInclude = filterSettings.SelectedMorningStarFilter.FilterRatings;
            var includeUnrated = filterSettings.SelectedMorningStarFilter.IncludeUnrated;
            return new SubCategory
            {
                Name = MapApiDataToSubCategoryName(subCategory.AssetSubCategory).ToUpper(),
                CategoryColor = MapApiDataToTopCategoryColor(topCategory.AssetTopCategory),
                Investments = subCategory
                    .Investments
                    .Where(investment => ValidateNameMatchesFilter(investment?.Name, filterSettings))
                    .Where(investment => ValidateRatingMatchesFilter(investment, ratingsToInclude, includeUnrated))
                    .Select(investment =>
                        MapApiDataToInvestment(
                            investment,
                            investmentTappedAction))
                    .ToListOrEmpty()
            };
        }

        /// <summary>
        /// A null or empty rating list rejects every investment. A filter without FilterRatings
        /// therefore hides all funds rather than showing them.
        /// </summary>
        private static bool ValidateRatingMatchesFilter(IInvestment investment, List<MorningstarRating?> ratingsToInclude, bool includeUnrated)
        {
            if (ratingsToInclude == null || !ratingsToInclude.Any())
            {
                return false;
            }

            // Only an exact enum match passes. Unrated funds (Unknown or Norating) get through
            // only when GetRatingsBySelection has added those values; a null rating counts as
            // Unknown, as it is shown.
            return ratingsToInclude.Contains(investment.MorningstarRating ?? MorningstarRating.Unknown);
        }

        /// <summary>
        /// The tap action can be null for some fund types. ShouldShowChevron is set from that same
        /// value, so a row shows a chevron exactly when tapping it does something.
        /// </summary>
        private static Investment MapApiDataToInvestment(IInvestment investment, Action<Investment?> investmentTappedAction)
        {
            var investmentTapAction = MapInvestmentTap(investmentTappedAction, investment.Type);
            
            return new Investment(investmentTapAction!)
            {
                Id = investment.Id,
                Name = investment.Name,
                ExpenseRatio =
                    investment.ExpenseRatio
                        .GetStyleablePercentOrNA(2)
                        .String,
                RatingValue = MapMorningStarRatingToValue(investment.MorningstarRating),
                Rating = investment.MorningstarRating ?? MorningstarRating.Unknown,
                SinceInception = investment
                    .Performance
                    .SinceInceptionPercentage
                    .GetStyleablePercentOrNA(2)
                    .String,
                SinceInceptionDate = investment
                    .InceptionDate
                    .ToEstString(),
                ReturnYtd = investment
                    .Performance
                    .YearToDatePercentage
                    .GetStyleablePercentOrNA(2)
                    .String,
                Return1Year = investment
                    .Performance
                    .OneYearPercentage
                    .GetStyleablePercentOrNA(2)
                    .String,
                Return5Year = investment
                    .Performance
                    .FiveYearsPercentage
                    .GetStyleablePercentOrNA(2)
                    .String,
                Return10Year = investment
                    .Performance
                    .TenYearsPercentage
                    .GetStyleablePercentOrNA(2)
                    .String,
                AsOfDate = investment.Performance.AsOfDate?.ToEstString() ?? Shared.Resources.Localization.LocalizedStrings.NotAvailable,
                ShouldShowChevron = investmentTapAction != null,
                ShouldShowGreenCheck = false,
                ShouldShowRedX = false
            };
        }

        /// <summary>
        /// The listed fund types return the caller's action unchanged. Any other type, including a
        /// null type, gets null, which also hides the row's chevron.
        /// </summary>
        private static Action<Investment?>? MapInvestmentTap(Action<Investment?> investmentTappedAction, FundType? type) => 
            type switch
            {
                FundType.Companystock => investmentTappedAction,
                FundType.Core => investmentTappedAction,
                FundType.Default => investmentTappedAction,
                FundType.Model => investmentTappedAction,
                FundType.Subfund => investmentTappedAction,
                FundType.Unitizedcompanystock => investmentTappedAction,
                _ => null
            };

        /// <summary>
        /// One to five stars map to 1 through 5. Norating, Unknown, null and any unlisted value
        /// give null, so unrated funds carry no numeric value.
        /// </summary>
        private static int? MapMorningStarRatingToValue(MorningstarRating? morningstarRating) =>
            morningstarRating switch
            {
                MorningstarRating.Fivestar => 5,
                MorningstarRating.Fourstar => 4,
                MorningstarRating.Threestar => 3,
                MorningstarRating.Twostar => 2,
                MorningstarRating.Onestar => 1,
                MorningstarRating.Norating => null,
                MorningstarRating.Unknown => null,
                _ => null
            };

        /// <summary>
        /// A null or unlisted category falls back to Berry, the same color as Other.
        /// </summary>
        public static Color MapApiDataToTopCategoryColor(AssetTopCategory? category) =>
            category switch
            {
                AssetTopCategory.Balanced => Sky,
                AssetTopCategory.Bond => Iris,
                AssetTopCategory.Capitalpreservation => Coral,
                AssetTopCategory.Stock => Noble,
                AssetTopCategory.Other => Berry,
                _ => Berry
            };

        /// <summary>
        /// A null or unlisted category falls back to the Other long name, matching the color
        /// fallback above.
        /// </summary>
        public static string MapApiDataToTopCategoryLongName(AssetTopCategory? category) =>
            category switch
            {
                AssetTopCategory.Balanced => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Long_Balanced,
                AssetTopCategory.Bond => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Long_Bond,
                AssetTopCategory.Capitalpreservation => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Long_CapPres,
                AssetTopCategory.Stock => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Long_Stock,
                AssetTopCategory.Other => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Long_Other,
                _ => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Long_Other
            };

        /// <summary>
        /// Takes a non-nullable category, but unlisted values still fall back to the Other short
        /// name.
        /// </summary>
        public static string MapApiDataToTopCategoryShortName(AssetTopCategory category) =>
            category switch
            {
                AssetTopCategory.Balanced => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Short_Balanced,
                AssetTopCategory.Bond => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Short_Bond,
                AssetTopCategory.Capitalpreservation => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Short_CapPres,
                AssetTopCategory.Stock => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Short_Stock,
                AssetTopCategory.Other => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Short_Other,
                _ => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_TopCategory_Short_Other
            };

        /// <summary>
        /// An enum value with no localized string falls back to its enum name from ToString, so new
        /// values still show some text.
        /// </summary>
        public static string MapApiDataToSubCategoryName(SubAssetCategory apiData)
        {
            return apiData switch
            {
                SubAssetCategory.Annuity => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_Annuity,
                SubAssetCategory.Brokerageaccount => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_BrokerageAccount,
                SubAssetCategory.Companystock => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_CompanyStock,
                SubAssetCategory.Globalstock => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_GlobalStock,
                SubAssetCategory.Highyieldbond => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_HighYieldBond,
                SubAssetCategory.Inflationprotectedbond => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_InflationProtectedBond,
                SubAssetCategory.Insurance => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_Insurance,
                SubAssetCategory.Internationalbond => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_InternationalBond,
                SubAssetCategory.Internationalstock => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_InternationalStock,
                SubAssetCategory.Moneymarket => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_MoneyMarket,
                SubAssetCategory.Nontraditionalequity => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_NontraditionalEquity,
                SubAssetCategory.Other => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_Other,
                SubAssetCategory.Regionalstock => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_RegionalStock,
                SubAssetCategory.Sectorstock => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_SectorStock,
                SubAssetCategory.Stablevalue => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_StableValue,
                SubAssetCategory.Targetdate => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_TargetDate,
                SubAssetCategory.Targetrisk => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_TargetRisk,
                SubAssetCategory.Unclassified => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_Unclassified,
                SubAssetCategory.Usbond => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_USBond,
                SubAssetCategory.Usstock => Shared.Resources.Localization.LocalizedStrings.AssetAllocation_SubCategory_USStock,
                _ => apiData.ToString()
            };
        }

        /// <summary>
        /// Bundles the selection with both derived rating lists. FilterRatings is the list
        /// ValidateRatingMatchesFilter checks, so changing the selection only takes effect through
        /// a filter rebuilt here.
        /// </summary>
        public static MorningStarFilter GetMorningStarFilterRatingsBySelection(MorningStarFilterSelection selection, bool includeUnrated)
        {
          return new MorningStarFilter()
          {
            Type = selection,
            IncludeUnrated = includeUnrated,
            FilterRatings = GetRatingsBySelection(selection, includeUnrated),
            FilterRatingValues = GetRatingValuesBySelection(selection, includeUnrated)
          };
        }

        /// <summary>
        /// Each "and up" choice lists its floor through 5; for example, ThreeStarsAndUp gives 3, 4,
        /// 5. AnyRating and the fallback both give 0 through 5.
        /// </summary>
        private static List<int?> GetRatingValuesBySelection(MorningStarFilterSelection selection, bool includeUnrated) =>
          selection switch
          {
            MorningStarFilterSelection.FiveStars => new List<int?>
            {
              5
            },
            MorningStarFilterSelection.FourStarsAndUp => new List<int?>
            {
              4,
              5
            },
            MorningStarFilterSelection.ThreeStarsAndUp => new List<int?>
            {
              3,
              4,
              5
            },
            MorningStarFilterSelection.TwoStarsAndUp => new List<int?>
            {
              2,
              3,
              4,
              5
            },
            MorningStarFilterSelection.AnyRating => new List<int?>
            {
              0,
              1,
              2,
              3,
              4,
              5
            },
            _ => new List<int?>
            {
              0,
              1,
              2,
              3,
              4,
              5
            }
          };

        /// <summary>
        /// A new list is built on every call, so the Add calls below never change a list shared
        /// with another filter.
        /// </summary>
        private static List<MorningstarRating?> GetRatingsBySelection(MorningStarFilterSelection selection, bool includeUnrated)
        {
            // AnyRating and the fallback list only the one-to-five-star values. Without
            // includeUnrated, unrated funds are filtered out even under AnyRating.
            var ratings = selection switch
            {
              MorningStarFilterSelection.FiveStars => new List<MorningstarRating?>
              {
                MorningstarRating.Fivestar
              },
              MorningStarFilterSelection.FourStarsAndUp => new List<MorningstarRating?>
              {
                MorningstarRating.Fourstar,
                MorningstarRating.Fivestar
              },
              MorningStarFilterSelection.ThreeStarsAndUp => new List<MorningstarRating?>
              {
                MorningstarRating.Threestar,
                MorningstarRating.Fourstar,
                MorningstarRating.Fivestar
              },
              MorningStarFilterSelection.TwoStarsAndUp => new List<MorningstarRating?>
              {
                MorningstarRating.Twostar,
                MorningstarRating.Threestar,
                MorningstarRating.Fourstar,
                MorningstarRating.Fivestar,
              },
              MorningStarFilterSelection.AnyRating => new List<MorningstarRating?>
              {
                MorningstarRating.Onestar,
                MorningstarRating.Twostar,
                MorningstarRating.Threestar,
                MorningstarRating.Fourstar,
                MorningstarRating.Fivestar,
              },
              _ => new List<MorningstarRating?>
              {
                MorningstarRating.Onestar,
                MorningstarRating.Twostar,
                MorningstarRating.Threestar,
                MorningstarRating.Fourstar,
                MorningstarRating.Fivestar,
              }
            };

            // Both unrated values are added because ValidateRatingMatchesFilter needs an exact
            // enum match. Example: FourStarsAndUp with includeUnrated gives Fourstar, Fivestar,
            // Unknown, Norating.
            if (includeUnrated)
            {
              ratings.Add(MorningstarRating.Unknown);
              ratings.Add(MorningstarRating.Norating);
            }
          return ratings;
        }

        /// <summary>
        /// An unlisted category is logged as the stock-funds filter event.
        /// </summary>
        public static Name MapCategoryToEventParameterName(AssetTopCategory type) => type switch
        {
            AssetTopCategory.Balanced => Name.FilterBalancedFunds,
            AssetTopCategory.Bond => Name.FilterBondFunds,
            AssetTopCategory.Other => Name.FilterOtherfunds,
            AssetTopCategory.Stock => Name.FilterStockFunds,
            AssetTopCategory.Capitalpreservation => Name.FilterCapitalPresFunds,
            _ => Name.FilterStockFunds
        };

        /// <summary>
        /// AnyRating and any unlisted selection both map to FilterAnyStars.
        /// </summary>
        public static Name MapMorningStarSelectionToName(MorningStarFilterSelection selection) => selection switch
        {
            MorningStarFilterSelection.FiveStars=> Name.Filter5Stars,
            MorningStarFilterSelection.FourStarsAndUp=> Name.Filter4Stars,
            MorningStarFilterSelection.ThreeStarsAndUp=> Name.Filter3Stars,
            MorningStarFilterSelection.TwoStarsAndUp=> Name.Filter2Stars,
            _ => Name.FilterAnyStars
        };

        /// <summary>
        /// Puts the button name into the placeholder of the localized accessibility format string.
        /// </summary>
        public static string GetCategoryToggleButtonAccessibility(string buttonName) =>
              string.Format(Shared.Resources.Localization.AccessibilityStrings.InvestmentListFilter_Slider_Button, buttonName);
    }
}
