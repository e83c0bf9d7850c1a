using Shared.Source.GraphQL.ResponseModels.AllInvestmentsResponse;
using Shared.Source.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using static Shared.Source.GraphQL.AppModels.AllFundsModel;

namespace Shared.Source.GraphQL.AppModels
{
    /// <summary>
    /// Each plan's funds, grouped as plan, then top category, then sub category, then funds. These
    /// enums are separate types from the same-named ones in AllInvestmentsModel, so values cannot
    /// be assigned between them without a cast or mapping.
    /// </summary>
    public class AllFundsModel
    {
        public List<Plan> Investments { get; private set; }

        public class Plan
        {
            public long IId { get; internal set; }

            public string[] AvailableInvestmentsPerformanceDisclaimers { get; set; }

            public List<TopCategory> CurrentInvestments { get; internal set; }
        }

        public class TopCategory
        {
            public AssetTopCategory? Category { get; internal set; }
            public List<SubCategory> SubCategories { get; internal set; }
            public decimal Balance { get; set; }
        }

        public class SubCategory
        {
            public SubAssetCategory? Category { get; internal set; }
            public List<Fund> Funds { get; internal set; }
        }

        public class Fund
        {
            public string Id { get; internal set; }
            public string Name { get; internal set; }
            public decimal Balance { get; set; }
            public string ExpenseRatio;
            public FundType? Type { get; internal set; }
            public int Rating;
            public string ReturnYtd;
            public string Return1Year;
            public string Return3Year;
            public string Return5Year;
            public string Return10Year;
            public string SinceInception;
            public string SinceInceptionDate;
            public string AsOfDate;
            public AssetTopCategory? TopCategory { get; internal set; }
            public SubAssetCategory? SubCategory { get; internal set; }
        }

        public enum AssetTopCategory
        {
            Balanced,
            Bond,
            Capitalpreservation,
            Other,
            Stock,
        }

        public enum FundType
        {
            Companystock,
            Core,
            Default,
            Model,
            Pendingfund,
            Selfdirectedbrokerage,
            Selfdirectedbrokeragecash,
            Selfdirectedbrokerageinvestment,
            Selfdirectedbrokeragepending,
            Subfund,
        }

        public enum SubAssetCategory
        {
            Annuity,
            Brokerageaccount,
            Companystock,
            Globalstock,
            Highyieldbond,
            Inflationprotectedbond,
            Insurance,
            Internationalbond,
            Internationalstock,
            Moneymarket,
            Nontraditionalequity,
            Other,
            Regionalstock,
            Sectorstock,
            Stablevalue,
            Targetdate,
            Targetrisk,
            Unclassified,
            Usbond,
            Usstock,
        }
        /// <summary>
        /// Collapses several Other top categories into one. Non-Other entries keep their order and
        /// the merged entry goes last. Balances are summed and sub categories are concatenated in
        /// source order: Other 100 (A, B) and Other 50 (C) become one Other 150 (A, B, C). With
        /// zero or one Other entry the list is left as it was, position included.
        /// </summary>
        private static void MergeOtherTopCategories(Plan data)
        {
            var matchedTopCategories = data.CurrentInvestments
                .Where(it => it.Category == AssetTopCategory.Other);

            // The query is lazy and is evaluated only here, before CurrentInvestments is replaced
            // below.
            if (matchedTopCategories.Count() <= 1) return;

            var newTopCategories = new List<TopCategory>();
            List<SubCategory> otherTopCategorySubCategories = new List<SubCategory>();
            decimal otherTopCategoryTotalBalance = 0.0M;
            foreach (TopCategory topCategory in data.CurrentInvestments)
            {
                if (topCategory.Category != AssetTopCategory.Other)
                {
                    newTopCategories.Add(topCategory);
                    continue;
                }

                otherTopCategoryTotalBalance += topCategory.Balance;

                otherTopCategorySubCategories.AddRange(topCategory.SubCategories);
            }

            data.CurrentInvestments = newTopCategories;
            data.CurrentInvestments.Add(
                new TopCategory
                {
                    Category = AssetTopCategory.Other,
                    Balance = otherTopCategoryTotalBalance,
                    SubCategories = otherTopCategorySubCategories
                });
        }

        /// <summary>
        /// Moves the funds of every Unclassified sub category into one Unclassified sub category
        /// under Other, sorted by fund name. CurrentInvestments and every SubCategories list must
        /// be non-null, or Exists and foreach throw.
        /// </summary>
        private static void ReSortUnclassified(Plan data)
        {
            List<Fund> unclassifiedFunds = new List<Fund>();
            foreach (TopCategory topCategory in data.CurrentInvestments)
            {
                // Top categories without an Unclassified entry are skipped, so their lists are
                // never rebuilt.
                if (!topCategory.SubCategories.Exists(it => it.Category == SubAssetCategory.Unclassified))
                {
                    continue;
                }
                List<SubCategory> sortedSubCategories = new List<SubCategory>();
                foreach (SubCategory subCategory in topCategory.SubCategories)
                {
                    if (subCategory.Category != SubAssetCategory.Unclassified)
                    {
                        sortedSubCategories.Add(subCategory);
                        continue;
                    }
                    unclassifiedFunds.AddRange(subCategory.Funds);
                }
                topCategory.SubCategories = sortedSubCategories;
            }

            // The loop above has already removed Unclassified sub categories even when they held
            // no funds. With no funds gathered, nothing new is added.
            if (unclassifiedFunds.Count <= 0) return;

            // OrderBy is stable, so funds with equal names keep the order in which they were
            // gathered.
            unclassifiedFunds = unclassifiedFunds.OrderBy(it => it.Name).ToList();

            var otherTopCategory = data.CurrentInvestments.FirstOrDefault(it => it.Category == AssetTopCategory.Other);
            var unclassifiedSubCategory = otherTopCategory?.SubCategories
                ?.FirstOrDefault(it => it.Category == SubAssetCategory.Unclassified);
            if (unclassifiedSubCategory != null)
            {
                unclassifiedSubCategory.Funds = unclassifiedFunds;
                return;
            }
            unclassifiedSubCategory = new SubCategory
            {
                Category = SubAssetCategory.Unclassified,
                Funds = unclassifiedFunds,
            };
            otherTopCategory = data.CurrentInvestments
                .FirstOrDefault(it => it.Category == AssetTopCategory.Other);
            if (otherTopCategory != null)
            {
                otherTopCategory.SubCategories.Add(unclassifiedSubCategory);
                return;
            }
            // A newly created Other entry keeps Balance at zero, because the moved funds' balances
            // are not added to it. It is appended after all other top categories.
            otherTopCategory = new TopCategory
            {
                Category = AssetTopCategory.Other,
                SubCategories = new List<SubCategory>
                {
                    unclassifiedSubCategory,
                }
            };
            data.CurrentInvestments.Add(otherTopCategory);
        }
    }
}
