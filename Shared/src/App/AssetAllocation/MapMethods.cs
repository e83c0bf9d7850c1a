/*
 * Turns asset-allocation plan data from the GraphQL models into the flat row list a list view
 * shows: top-category headers, sub-category headers, fund rows and a Balanced disclaimer, each
 * with localized names, colours and accessibility labels. MapAssetsListData walks plan, top
 * categories, sub-categories and funds in that order, and each level calls the mapper for the next
 * and appends its rows after its own header. Enum switches turn categories into localized names
 * and colours, with matching overloads for the fund-details enums. Two SelectFund overloads find a
 * fund by id in a stream of plans from either the asset-allocation or the all-investments model.
 * CombineOwnershipOverviewData merges their two results. The class keeps no state; the only thing
 * shared across levels is the press callback, which is passed down to every fund row.
 */
using Shared.Resources.Localization;
using Shared.Source.App.AssetAllocation.List;
using Shared.Source.App.Base;
using static Shared.Source.GraphQL.AppModels.AssetAllocationsModel;
using Shared.Source.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using static Shared.Source.GraphQL.AppModels.AllInvestmentsModel;
using static Shared.Source.App.AssetAllocation.FundDetailsViewModel;
using Fund = Shared.Source.App.AssetAllocation.List.Asset;
using Plan = Shared.Source.GraphQL.AppModels.AssetAllocationsModel.Plan;
using TopCategory = Shared.Source.App.AssetAllocation.List.AssetTopCategory;
using AssetTopCategory = Shared.Source.GraphQL.AppModels.AssetAllocationsModel.AssetTopCategory;
using FundType = Shared.Source.GraphQL.AppModels.AssetAllocationsModel.FundType;
using SubAssetCategory = Shared.Source.GraphQL.AppModels.AssetAllocationsModel.SubAssetCategory;
namespace Shared.Source.App.AssetAllocation
{
    /// <summary>
    /// All members are static and the class has no fields, so each call depends only on its
    /// arguments. The extension overloads let callers write category.MapApiDataToTopCategoryColor()
    /// on either enum family.
    /// </summary>
    public static class MapMethods
    {
        /// <summary>
        /// Produces one sequence made of the rows of every top category, in API order. SelectMany
        /// is deferred, so the categories are mapped again on each enumeration, and each pass
        /// builds new row objects and new press closures. For example, a plan with top category A
        /// (one sub-category holding two funds) and top category B (one empty sub-category) yields
        /// A header, sub-category header, fund, fund, B header, sub-category header.
        /// </summary>
        public static IEnumerable<IAssetListItem> MapAssetsListData(
            Plan apiData,
            Action<string, FundType?, AssetTopCategory> onItemPressed
        )
        {
            return apiData
                .CurrentInvestments
                .SelectMany(it => MapCategoryData(it, onItemPressed));
        }

        /// <summary>
        /// Unlike MapAssetsListData, this returns a built List, so the rows for one top category
        /// are created once per call. The press callback is passed through unchanged to every fund
        /// row in the category.
        /// </summary>
        public static IEnumerable<IAssetListItem> MapCategoryData(
            Shared.Source.GraphQL.AppModels.AssetAllocationsModel.TopCategory apiData,
            Action<string, FundType?, AssetTopCategory> onItemPressed
        )
        {
            // List order is the top-category header, then each sub-category's header followed by
            // its funds.
            var assets = new List<IAssetListItem> { MapApiDataToTopCategoryViewData(apiData) };
            // Funds under a category with no value are tagged Other for the press callback. The
            // header still keeps the null in TopCategoryType.
            var category = apiData.Category ?? AssetTopCategory.Other;
            // ToList is needed because acquiredAssets is read twice, once by AddRange and once by
            // Any. Without it the sub-category mapping would run twice and build two sets of Fund
            // rows and closures.
            List<IAssetListItem> acquiredAssets = apiData.SubCategories
                .SelectMany(it => MapSubcategoryData(it, category, onItemPressed))
                .ToList();
            assets.AddRange(acquiredAssets);
            // The Balanced disclaimer is added only when at least one Fund row follows; a Balanced
            // category with only sub-category headers gets none. It goes after all of that
            // category's rows.
            if (apiData.Category == AssetTopCategory.Balanced &&
                acquiredAssets.Any(it => it is Fund))
            {
                // The same localized text becomes both the visible disclaimer and argument 0 of
                // the accessibility format, so a screen reader reads the same wording that is on
                // screen.
                var disclaimerText = LocalizedStrings.AssetAllocation_TopCategoryDisclaimer_Balanced;
                assets.Add(new List.AssetDisclaimer
                {
                    DisclaimerText = disclaimerText,
                    DisclaimerAssessibilityString = MapApiDataToDisclaimerAssessibilityLabel(disclaimerText)
                });
            }

            return assets;
        }

        /// <summary>
        /// Emits the sub-category header and then one row per entry in Funds, in API order. Only
        /// top-level funds become rows; a fund's SubFunds are not listed here. A sub-category with
        /// no funds yields just its header. topCategory is already non-null here, because
        /// MapCategoryData replaces a null category with Other before calling this.
        /// </summary>
        public static IEnumerable<IAssetListItem> MapSubcategoryData(
            Shared.Source.GraphQL.AppModels.AssetAllocationsModel.SubCategory apiData,
            AssetTopCategory topCategory,
            Action<string, FundType?, AssetTopCategory> onItemPressed
        )
        {
            var assets = new List<IAssetListItem> { MapApiDataToSubCategoryViewData(apiData) };
            // The Select is lazy, but AddRange on the next line enumerates it once at once, so
            // each fund is mapped exactly once per call.
            var funds = apiData
                .Funds
                .Select(it => MapApiDataToAssetViewData(it, topCategory, onItemPressed));
            assets.AddRange(funds);
            return assets;
        }

        /// <summary>
        /// Gives only the header view data, one per top category in API order, with no sub-category
        /// or fund rows. This suits a chart or key that needs only the totals. The result is lazy
        /// and is remapped on each enumeration.
        /// </summary>
        public static IEnumerable<TopCategory> MapTopCategoriesList(Plan apiData)
        {
            return apiData.CurrentInvestments.Select(MapApiDataToTopCategoryViewData);
        }

        /// <summary>
        /// ChartData is the balance scaled by 100, so a Balance of 0.25 gives ChartData 25.
        /// PercentValue and the section-header label format the unscaled balance with
        /// ToPercentValueString. Colour, long name, short name and header label all come from the
        /// same fallback category, so a null category shows consistently as Other.
        /// </summary>
        public static TopCategory MapApiDataToTopCategoryViewData(
            Shared.Source.GraphQL.AppModels.AssetAllocationsModel.TopCategory apiData
        )
        {
            // A missing category falls back to Other for colour and names, but TopCategoryType
            // keeps the original value, which may be null.
            var category = apiData.Category ?? AssetTopCategory.Other;
            return new TopCategory
            {
                CategoryColor = MapApiDataToTopCategoryColor(category),
                LongName = MapApiDataToTopCategoryLongName(category),
                ChartData = apiData.Balance * 100,
                PercentValue = apiData.Balance.ToPercentValueString(),
                ShortName = MapApiDataToTopCategoryShortName(category),
                TopCategoryType = apiData.Category,
                CategorySectionHeaderAssessiblityLabel = MapApiDataToTopCategorySectionHeaderAssessibilityLabel(
                    category,
                    apiData.Balance
                ),
                CategoryBreakdownIntroAccessibilityLabel = AccessibilityStrings
                    .AssetAllocation_BreakdownHeaderHint
            };
        }

        /// <summary>
        /// The visible name and the accessibility label both go through MapApiDataToSubCategoryName
        /// on the sub-category object. A null category therefore reads as Unclassified in both.
        /// </summary>
        public static AssetSubCategory MapApiDataToSubCategoryViewData(
            Shared.Source.GraphQL.AppModels.AssetAllocationsModel.SubCategory apiData
        )
        {
            return new AssetSubCategory
            {
                CategoryName = MapApiDataToSubCategoryName(apiData),
                AccessibilityLabel = MapApiDataToSubcategorySectionAssessibilityLabel(apiData)
            };
        }

        /// <summary>
        /// The press closure captures apiData and topCategory. A press therefore reports this
        /// fund's Id, its raw Type and the top category the row sits under, which is Other when the
        /// API sent none. A null Balance leaves the Balance string null and adds an empty string to
        /// the accessibility label.
        /// </summary>
        public static Fund MapApiDataToAssetViewData(
            Shared.Source.GraphQL.AppModels.AssetAllocationsModel.Fund apiData,
            AssetTopCategory topCategory,
            Action<string, FundType?, AssetTopCategory> onItemPressed)
        {
            // Only Core, Model and Subfund rows respond to presses and show a chevron. Other types
            // get an action that does nothing, so OnItemPressed is never null.
            var navigable = MapAssetTypeToTappable(apiData.Type);            
            return new Fund
            {
                Name = apiData.Name,
                Balance = apiData.Balance?.ToDollarValueString(),
                AccessibilityLabel = MapApiDataToAssetAssessibilityLabel(apiData.Name, apiData.Balance),
                OnItemPressed = navigable ? () => onItemPressed(apiData.Id, apiData.Type, topCategory) : new Action(() => { }),
                ShowChevron = navigable
            };
        }

        /// <summary>
        /// The same table is used for list headers and, through SelectFund, for a fund's overview.
        /// A fund therefore gets the colour of the header it is listed under. Balanced maps to Sky,
        /// Bond to Iris, Capitalpreservation to Coral, Stock to Noble, and Other to Berry.
        /// </summary>
        public static TopCategory.Color MapApiDataToTopCategoryColor(this AssetTopCategory category)
        {
            switch (category)
            {
                case AssetTopCategory.Balanced:
                {
                    return TopCategory.Color.Sky;
                }
                case AssetTopCategory.Bond:
                {
                    return TopCategory.Color.Iris;
                }
                case AssetTopCategory.Capitalpreservation:
                {
                    return TopCategory.Color.Coral;
                }
                case AssetTopCategory.Stock:
                {
                    return TopCategory.Color.Noble;
                }
                case AssetTopCategory.Other:
                {
                    return TopCategory.Color.Berry;
                }
                // Values with no case of their own get the same colour as Other.
                default:
                {
                    return TopCategory.Color.Berry;
                }
            }
        }

        /// <summary>
        /// Feeds the header LongName, both category accessibility labels and the TopCategory text
        /// in SelectFund. A change here shows up in all of those places.
        /// </summary>
        public static string MapApiDataToTopCategoryLongName(this AssetTopCategory category)
        {
            switch (category)
            {
                case AssetTopCategory.Balanced:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_Balanced;
                }
                case AssetTopCategory.Bond:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_Bond;
                }
                case AssetTopCategory.Capitalpreservation:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_CapPres;
                }
                case AssetTopCategory.Other:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_Other;
                }
                case AssetTopCategory.Stock:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_Stock;
                }
                // Values with no case of their own fall back to the Other name.
                default:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_Other;
                }
            }
        }

        /// <summary>
        /// Used only for the header ShortName. It keeps the same five cases as the long-name and
        /// colour switches.
        /// </summary>
        public static string MapApiDataToTopCategoryShortName(this AssetTopCategory category)
        {
            switch (category)
            {
                case AssetTopCategory.Balanced:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_Balanced;
                }
                case AssetTopCategory.Bond:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_Bond;
                }
                case AssetTopCategory.Capitalpreservation:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_CapPres;
                }
                case AssetTopCategory.Other:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_Other;
                }
                case AssetTopCategory.Stock:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_Stock;
                }
                // Values with no case of their own fall back to the Other short name, in the same
                // way as the long-name switch.
                default:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_Other;
                }
            }
        }

        /// <summary>
        /// Each listed value has its own localized string; the list has twenty values. The default
        /// case keeps new enum values visible without a matching resource.
        /// </summary>
        public static string MapApiDataToSubCategoryName(SubAssetCategory apiData)
        {
            switch (apiData)
            {
                case SubAssetCategory.Annuity:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_Annuity;
                }
                case SubAssetCategory.Brokerageaccount:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_BrokerageAccount;
                }
                case SubAssetCategory.Companystock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_CompanyStock;
                }
                case SubAssetCategory.Globalstock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_GlobalStock;
                }
                case SubAssetCategory.Highyieldbond:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_HighYieldBond;
                }
                case SubAssetCategory.Inflationprotectedbond:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_InflationProtectedBond;
                }
                case SubAssetCategory.Insurance:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_Insurance;
                }
                case SubAssetCategory.Internationalbond:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_InternationalBond;
                }
                case SubAssetCategory.Internationalstock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_InternationalStock;
                }
                case SubAssetCategory.Moneymarket:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_MoneyMarket;
                }
                case SubAssetCategory.Nontraditionalequity:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_NontraditionalEquity;
                }
                case SubAssetCategory.Other:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_Other;
                }
                case SubAssetCategory.Regionalstock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_RegionalStock;
                }
                case SubAssetCategory.Sectorstock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_SectorStock;
                }
                case SubAssetCategory.Stablevalue:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_StableValue;
                }
                case SubAssetCategory.Targetdate:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_TargetDate;
                }
                case SubAssetCategory.Targetrisk:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_TargetRisk;
                }
                case SubAssetCategory.Unclassified:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_Unclassified;
                }
                case SubAssetCategory.Usbond:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_USBond;
                }
                case SubAssetCategory.Usstock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_USStock;
                }
                // Values with no localized string fall back to the enum's name, so any new value
                // still shows some text.
                default:
                {
                    return apiData.ToString();
                }
            }
        }

        /// <summary>
        /// Callers that hold the sub-category object should use this overload, so that a null
        /// category is replaced before the enum switch runs.
        /// </summary>
        public static string MapApiDataToSubCategoryName(Shared.Source.GraphQL.AppModels.AssetAllocationsModel.SubCategory apiData)
        {
            // A sub-category with no value shows as Unclassified.
            var category = apiData.Category ?? SubAssetCategory.Unclassified;
            return MapApiDataToSubCategoryName(category);
        }

        /// <summary>
        /// Searches each emitted plan for funds whose Id equals fundId under ordinal string
        /// equality, which is case-sensitive. It looks at each top category and each sub-category,
        /// checks the top-level funds and then the SubFunds of each fund. The search goes only one
        /// level down, so sub-funds of sub-funds are not reached. Within a sub-category, direct
        /// matches come before sub-fund matches. A null fundId matches funds whose Id is null.
        /// </summary>
        public static IObservable<FundOverview> SelectFund(
            this IObservable<Plan> assetAllocationData,
            string fundId)
        {
            // The try only covers building the query. Errors raised while the observable runs
            // reach subscribers as OnError, not this catch.
            try
            {
                // Each match carries the top category's long name and colour; a top category with
                // no category value reads as Other, as in the list mapping.
                IObservable<FundOverview> fundOverview = assetAllocationData.SelectMany(plan => plan.CurrentInvestments
                        .SelectMany(topCategory => topCategory.SubCategories
                        .SelectMany((subCategory) =>
                        subCategory.Funds.Where((Shared.Source.GraphQL.AppModels.AssetAllocationsModel.Fund fund) => fund.Id == fundId)
                        .Select(x => new FundOverview
                        {
                            Fund = x,
                            TopCategory = MapApiDataToTopCategoryLongName(topCategory.Category ?? AssetTopCategory.Other),
                            TopCategoryColor = MapApiDataToTopCategoryColor(topCategory.Category ?? AssetTopCategory.Other),
                            SubCategory = MapApiDataToSubCategoryName(subCategory)
                        }).Concat(subCategory.Funds.SelectMany(subFund => subFund.SubFunds
                        .Where((Shared.Source.GraphQL.AppModels.AssetAllocationsModel.Fund fund) => fund.Id == fundId).Select(x => new FundOverview
                        {
                            Fund = x,
                            TopCategory = MapApiDataToTopCategoryLongName(topCategory.Category ?? AssetTopCategory.Other),
                            TopCategoryColor = MapApiDataToTopCategoryColor(topCategory.Category ?? AssetTopCategory.Other),
                            SubCategory = MapApiDataToSubCategoryName(subCategory)
                        }))))));

                // Emits null when no fund in the plan matches fundId, so subscribers always get at
                // least one value per plan. Matches come from both top-level funds and their
                // sub-funds; a fund found at both levels yields two overviews.
                return fundOverview.DefaultIfEmpty();
            }
            catch (Exception)
            {
                //ignored
            }
            // Only reached if building the query threw; the caller then gets a sequence that
            // completes without values.
            return Observable.Empty<FundOverview>();
        }

        /// <summary>
        /// Searches the all-investments model in the same nesting, but only over each
        /// sub-category's Investments; it has no sub-fund level. Each match is turned into an
        /// asset-allocation Fund so both overloads emit the same FundOverview shape. A sub-category
        /// whose value MapEnum cannot map reads as Unclassified.
        /// </summary>
        public static IObservable<FundOverview> SelectFund(
            this IObservable<Shared.Source.GraphQL.AppModels.AllInvestmentsModel.Plan> allInvestmentData,
            string fundId)
        {
            // The query reads x.Performance.AsOfDate for each match, so every matching investment
            // must have Performance set. Any exception while the observable runs goes to
            // subscribers as OnError; this catch does not see it.
            try
            {
                // Builds a Fund from an investment with no balance, percentage or shares, leaving
                // those as null. SubFunds starts as an empty list, not null.
                // CombineOwnershipOverviewData can fill these later from the asset-allocation
                // data.
                IObservable<FundOverview> fundOverview = allInvestmentData
                    .SelectMany(plan => plan.CurrentInvestments
                        .SelectMany(topCategory => topCategory.InvestmentsBySubCategories
                        .SelectMany(subCategory =>
                        subCategory.Investments
                        .Where((IInvestment fund) => fund.Id == fundId)
                        .Select(x => new FundOverview
                        {
                            Fund = new Shared.Source.GraphQL.AppModels.AssetAllocationsModel.Fund
                            {
                                Balance = null,
                                Id = x.Id,
                                Name = x.Name,
                                Percentage = null,
                                PriceDate = x.Performance.AsOfDate,
                                Shares = null,
                                Type = x.Type.MapEnum<FundType>(),
                                SubFunds = new List<Shared.Source.GraphQL.AppModels.AssetAllocationsModel.Fund>()
                            },
                            TopCategory = MapApiDataToTopCategoryLongName(topCategory.AssetTopCategory.MapNonNullableEnum<AssetTopCategory>()),
                            TopCategoryColor = MapApiDataToTopCategoryColor(topCategory.AssetTopCategory.MapNonNullableEnum<AssetTopCategory>()),
                            SubCategory = MapApiDataToSubCategoryName(subCategory.AssetSubCategory.MapEnum<SubAssetCategory>() ?? SubAssetCategory.Unclassified)
                        }))));

                // Like the asset-allocation overload, this emits null when nothing in the plan
                // matches fundId.
                return fundOverview.DefaultIfEmpty();
            }
            catch (Exception)
            {
                //ignored
            }
            // Only reached when building the query threw; the caller then gets a sequence that
            // completes with no values.
            return Observable.Empty<FundOverview>();
        }

        /// <summary>
        /// Starts from the investment overview and copies over only the asset values that are
        /// present. Balance, percentage and shares overwrite only when they have a value, and
        /// sub-funds only when the list is non-empty. The investment overview is changed in place
        /// and returned.
        /// </summary>
        public static FundOverview CombineOwnershipOverviewData(FundOverview investmentOverview, FundOverview assetOverview)
        {
            // With no investment fund, the asset overview is returned as it is, which may itself
            // be null.
            if (investmentOverview?.Fund == null)
            {
                // When both arguments are null, or both lack a Fund, the result is null, and
                // callers must handle that.
                return assetOverview;
            }

            // For example, an investment overview with Balance null and an asset overview with
            // Balance 1200.50 and Shares null leaves the investment with Balance 1200.50. Its
            // Shares stay as they were, which is null when they came from the all-investments
            // SelectFund.
            if (assetOverview?.Fund != null)
            {
                if (assetOverview.Fund.Balance.HasValue)
                {
                    investmentOverview.Fund.Balance = assetOverview.Fund.Balance;
                }

                if (assetOverview.Fund.Percentage.HasValue)
                {
                    investmentOverview.Fund.Percentage = assetOverview.Fund.Percentage;
                }

                if (assetOverview.Fund.Shares.HasValue)
                {
                    investmentOverview.Fund.Shares = assetOverview.Fund.Shares;
                }

                // A null or empty asset list leaves the investment's own list in place, which is
                // the empty list set by the all-investments SelectFund. When the asset list is
                // copied, the reference is assigned, so both overviews then share the same list
                // object.
                if (assetOverview.Fund.SubFunds?.Any() ?? false)
                {
                    investmentOverview.Fund.SubFunds = assetOverview.Fund.SubFunds;
                }
            }
            // This is the same object that was passed in. Changes made above are visible to anyone
            // else who holds investmentOverview.
            return investmentOverview;
        }

        /// <summary>
        /// Format argument 0 is the balance as a percent string and argument 1 is the category's
        /// long name. The argument order must match the placeholders in the localized format
        /// string.
        /// </summary>
        public static string MapApiDataToTopCategorySectionHeaderAssessibilityLabel(
            this AssetTopCategory category,
            decimal balance)
        {
            return string.Format(
                AccessibilityStrings.AssetAllocation_CategorySectionHeader,
                balance.ToPercentValueString(),
                MapApiDataToTopCategoryLongName(category));
        }



        /// <summary>
        /// Takes the same two arguments in the same order as the section-header label, with a
        /// different format string.
        /// </summary>
        private static string MapApiDataToChartCategoryKeyAssessibilityLabel(AssetTopCategory category, decimal balance)
        {
            return string.Format(
                AccessibilityStrings.AssetAllocation_AssetMixCategoryKey,
                balance.ToPercentValueString(),
                MapApiDataToTopCategoryLongName(category));
        }

        /// <summary>
        /// The sub-category name is format argument 0. It goes through the object overload, so a
        /// null category reads as Unclassified.
        /// </summary>
        static string MapApiDataToSubcategorySectionAssessibilityLabel(
            Shared.Source.GraphQL.AppModels.AssetAllocationsModel.SubCategory apiData)
        {
            return string.Format(
                AccessibilityStrings.AssetAllocation_SubcategorySectionHeader,
                MapApiDataToSubCategoryName(apiData));
        }

        /// <summary>
        /// The disclaimer text is format argument 0.
        /// </summary>
        private static string MapApiDataToDisclaimerAssessibilityLabel(string disclaimer)
        {
            return string.Format(AccessibilityStrings.AssetAllocation_DisclaimerNote, disclaimer);
        }

        /// <summary>
        /// The format string gets the name first and then the balance; a null balance passes an
        /// empty string.
        /// </summary>
        private static string MapApiDataToAssetAssessibilityLabel(string assetName, decimal? balance)
        {
            var assetDetailsFormat = AccessibilityStrings.AssetAllocation_IndividualInvestment;
            var balanceString = balance?.ToDollarValueString() ?? string.Empty;
            return string.Format(assetDetailsFormat, assetName, balanceString);
        }

        /// <summary>
        /// Company stock types are left out here, even though MapAssetToNavigationDestination gives
        /// them a destination.
        /// </summary>
        static bool MapAssetTypeToTappable(FundType? type)
        {
            // The comparisons are lifted over the nullable value, so a null type returns false and
            // the row gets no chevron and a no-op press. Any type with a true result here also has
            // a destination in MapAssetToNavigationDestination, so every pressable row has
            // somewhere to go.
            return type == FundType.Core || type == FundType.Model || type == FundType.Subfund;
        }

        /// <summary>
        /// Returns null for a null type and for any type not listed. Every listed type goes to the
        /// same detail screen.
        /// </summary>
        public static NavigationDestinations? MapAssetToNavigationDestination(FundType? type)
        {
            if (type.HasValue)
            {
                // The switch has no default branch. Unlisted values, such as types that are
                // neither fund nor company stock, drop through to the null return below.
                switch (type.Value)
                {
                    case FundType.Core:
                        return NavigationDestinations.InvestmentsDetail;
                    case FundType.Subfund:
                        return NavigationDestinations.InvestmentsDetail;
                    case FundType.Model:
                        return NavigationDestinations.InvestmentsDetail;
                    case FundType.Companystock:
                        return NavigationDestinations.InvestmentsDetail;                       
                    case FundType.Unitizedcompanystock:
                        return NavigationDestinations.InvestmentsDetail;
                }
            }
            return null;
        }

        /// <summary>
        /// This mirrors the overload for the asset-allocation enum, but for the fund-details enum,
        /// whose capital preservation member is spelled CapitalPreservation. Keep both overloads in
        /// step when strings change.
        /// </summary>
        public static string MapApiDataToTopCategoryLongName(this Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory category)
        {
            // Called on the fund-details enum. Its string for each category must stay equal to the
            // asset-allocation switch, or the same category would carry two names across screens.
            switch (category)
            {
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Balanced:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_Balanced;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Bond:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_Bond;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.CapitalPreservation:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_CapPres;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Other:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_Other;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Stock:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_Stock;
                }
                default:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Long_Other;
                }
            }
        }

        /// <summary>
        /// Unlike the long-name and colour overloads for this enum, this one is not declared with
        /// this. It can only be called as MapApiDataToTopCategoryShortName(category), not as an
        /// extension.
        /// </summary>
        public static string MapApiDataToTopCategoryShortName(Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory category)
        {
            switch (category)
            {
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Balanced:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_Balanced;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Bond:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_Bond;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.CapitalPreservation:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_CapPres;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Other:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_Other;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Stock:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_Stock;
                }
                default:
                {
                    return LocalizedStrings.AssetAllocation_TopCategory_Short_Other;
                }
            }
        }

        /// <summary>
        /// Maps the fund-details sub-category enum with the same twenty localized strings as the
        /// asset-allocation overload. There is no object overload here, so callers must replace a
        /// null value themselves before the call.
        /// </summary>
        public static string MapApiDataToSubCategoryName(
            this Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory subFundSubAssetCategory)
        {
            switch (subFundSubAssetCategory)
            {
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Annuity:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_Annuity;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Brokerageaccount:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_BrokerageAccount;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Companystock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_CompanyStock;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Globalstock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_GlobalStock;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Highyieldbond:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_HighYieldBond;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Inflationprotectedbond:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_InflationProtectedBond;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Insurance:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_Insurance;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Internationalbond:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_InternationalBond;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Internationalstock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_InternationalStock;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Moneymarket:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_MoneyMarket;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Nontraditionalequity:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_NontraditionalEquity;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Other:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_Other;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Regionalstock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_RegionalStock;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Sectorstock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_SectorStock;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Stablevalue:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_StableValue;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Targetdate:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_TargetDate;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Targetrisk:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_TargetRisk;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Unclassified:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_Unclassified;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Usbond:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_USBond;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.SubAssetCategory.Usstock:
                {
                    return LocalizedStrings.AssetAllocation_SubCategory_USStock;
                }
                // Values with no localized string show as the enum's name.
                default:
                {
                    return subFundSubAssetCategory.ToString();
                }
            }
        }

        /// <summary>
        /// The colours must match the asset-allocation overload so the same category looks the same
        /// on every screen.
        /// </summary>
        public static TopCategory.Color MapApiDataToTopCategoryColor(this Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory category)
        {
            // Uses the same five colour cases and the same Berry default as the asset-allocation
            // switch.
            switch (category)
            {
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Balanced:
                {
                    return TopCategory.Color.Sky;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Bond:
                {
                    return TopCategory.Color.Iris;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.CapitalPreservation:
                {
                    return TopCategory.Color.Coral;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Stock:
                {
                    return TopCategory.Color.Noble;
                }
                case Shared.Source.GraphQL.AppModels.FundDetailsModel.AssetTopCategory.Other:
                {
                    return TopCategory.Color.Berry;
                }
                default:
                {
                    return TopCategory.Color.Berry;
                }
            }
        }
    }
}
